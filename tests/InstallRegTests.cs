/*
 * Writes InstallReg values under the product key and reads them back. Tests run one at a time in
 * the Registry collection, and the constructor wipes the key first so no test sees another's
 * values.
 */
using System;
using System.Text;
using Xunit;

[Collection("Registry")]
public class InstallRegTests
{
    const string NotInstalled = "レジストリが用意されていません。";

    public InstallRegTests()
    {
        RegistryCollection.Clear();
    }

    [Fact]
    public void ProductSettingsReadBackAndMailSettingIsRemoved()
    {
        byte[] usb = { 1, 2, 3 }, sender = Encoding.UTF8.GetBytes("a@example.com");
        InstallReg.setRegSecureList(usb);
        // The key exists here but holds no work value, and in that case getRegWork returns null
        // rather than throwing.
        Assert.Null(InstallReg.getRegWork());
        InstallReg.setRegWork(@"D:\work");
        InstallReg.setRegSenderMail(sender);

        Assert.Equal(usb, InstallReg.getRegSecureList());
        Assert.Equal(@"D:\work", InstallReg.getRegWork());
        Assert.Equal(sender, InstallReg.getRegSenderMail());
        InstallReg.delSenderMail();
        Assert.Null(InstallReg.getRegSenderMail());
    }

    [Fact]
    public void DevicePoliciesAndTheirBackups()
    {
        InstallReg.setNoDriveTypeAutoRun(0x91);
        InstallReg.setRegDvdWrite(1);
        InstallReg.setNoDriveTypeAutoRun_Bk(new byte[] { 0x91 });
        InstallReg.setRegDvdWrite_Bk(new byte[] { 1 });

        Assert.Equal(0x91, InstallReg.getNoDriveTypeAutoRun());
        Assert.Equal(1, InstallReg.getRegDvdWrite());
        Assert.Equal(new byte[] { 0x91 }, InstallReg.getNoDriveTypeAutoRun_Bk());
        Assert.Equal(new byte[] { 1 }, InstallReg.getRegDvdWrite_Bk());

        InstallReg.delNoDriveTypeAutoRun();
        // After deletion the value's getter throws NullReferenceException, while its backup copy
        // stays in place.
        Assert.Throws<NullReferenceException>(() => InstallReg.getNoDriveTypeAutoRun());
        Assert.Equal(new byte[] { 0x91 }, InstallReg.getNoDriveTypeAutoRun_Bk());
    }

    [Fact]
    public void DelRegAllRemovesTheProductKey()
    {
        // Without the product key, getters throw NullReferenceException carrying this message.
        Assert.Equal(NotInstalled, Assert.Throws<NullReferenceException>(() => InstallReg.getRegSecureList()).Message);
        InstallReg.setRegSecureList(new byte[] { 1 });
        // delRegAll removes the whole key, which brings back the state checked at the start of the
        // test.
        InstallReg.delRegAll();
        Assert.Equal(NotInstalled, Assert.Throws<NullReferenceException>(() => InstallReg.getRegSecureList()).Message);
    }
}
