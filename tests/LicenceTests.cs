/*
 * Tests the ccaCryptIF buffer cipher and the EvveRa_Licence check. They cover a round trip under
 * Licence.cryptKey, construction failing without the native library, and the check rejecting a
 * missing licence file and a trial installed 40 days back. The licence tests share the Registry
 * collection and wipe the product key first.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using CryptIF = ccaCryptIF.ccaCryptIF;
using Licence = EvveRa.EvveRa;

public class CryptIFTests
{
    [Fact]
    public void BufferEncryptsUnderTheKeyAndComesBackOnlyUnderTheSameKey()
    {
        byte[] input = Encoding.ASCII.GetBytes("20261214093000123 plain text");
        using (var lib = new CryptIF())
        {
            lib.ccaLib_setKey(Licence.cryptKey);
            // The sealed size is computed from the input length alone. ccaLib_getEncryption
            // returns the bytes written, which fill the buffer exactly.
            byte[] sealedBytes = new byte[lib.ccaLib_getEncryptionBufferSize(input.Length)];
            Assert.Equal(sealedBytes.Length, lib.ccaLib_getEncryption(input, input.Length, sealedBytes));
            Assert.DoesNotContain("plain", Encoding.ASCII.GetString(sealedBytes));

            // The plain length is read from the sealed bytes themselves.
            Assert.Equal(input.Length, lib.ccaLib_getDecryptionBufferSize(sealedBytes, sealedBytes.Length));
            byte[] back = new byte[input.Length];
            Assert.Equal(input.Length, lib.ccaLib_getDecryption(sealedBytes, sealedBytes.Length, back));
            Assert.Equal(input, back);

            // Decrypting under another key must not give back the input; its return value is
            // ignored.
            lib.ccaLib_setKey(Enumerable.Range(1, 16).Select(i => (byte)i).ToArray());
            back = new byte[input.Length];
            lib.ccaLib_getDecryption(sealedBytes, sealedBytes.Length, back);
            Assert.NotEqual(input, back);
        }
    }

    [Fact]
    public void WithoutTheNativeLibraryConstructionFails()
    {
        // The wrapper and the kernel32 stand-in alone, loaded from a folder that lacks libccaCrypt.so.
        string dir = CryptNetTests.NewDir(), bin = AppDomain.CurrentDomain.BaseDirectory;
        foreach (string name in new[] { "ccaCryptIF.dll", "ccaCryptIF.dll.config", "libkernel32.so" })
            File.Copy(Path.Combine(bin, name), Path.Combine(dir, name));
        // A separate AppDomain based in that folder makes assembly and library loading resolve
        // there instead of in the test output folder.
        AppDomain domain = AppDomain.CreateDomain("withoutLibrary", null, new AppDomainSetup { ApplicationBase = dir });
        Exception e = Assert.ThrowsAny<Exception>(() => domain.CreateInstanceFromAndUnwrap(Path.Combine(dir, "ccaCryptIF.dll"), "ccaCryptIF.ccaCryptIF"));
        // The failure may arrive wrapped by the cross-domain call, so the inner exception is
        // checked when there is one.
        Assert.IsType<DllNotFoundException>(e.InnerException ?? e);
    }
}

[Collection("Registry")]
public class LicenceTests
{
    public LicenceTests()
    {
        RegistryCollection.Clear();
    }

    [Fact]
    public void WithoutLicenceFileTheCheckFailsAndLeavesABlankAuthString()
    {
        Assert.False(new Licence().EvveRa_Licence("app.exe", CryptNetTests.NewDir(), true));
        // A failed check still leaves key 5 holding a single zero byte.
        Assert.Equal(new byte[] { 0 }, InstallReg.getCnsRegistryKey5());
    }

    [Fact]
    public void TrialInstalledFortyDaysAgoHasRunOut()
    {
        DateTime installed = DateTime.Now.AddDays(-40);
        string folder = CryptNetTests.NewDir();
        byte[] file = new byte[632];
        Encoding.ASCII.GetBytes(installed.ToString("yyyyMMddHHmmss").PadRight(20)).CopyTo(file, 592);
        Encoding.ASCII.GetBytes(new string(' ', 16)).CopyTo(file, 616);
        File.WriteAllBytes(Path.Combine(folder, "DaltaBex.dll"), file);

        // cockie01 as an installer stores it: seconds of the day since 1970, masked, then encrypted.
        int seconds = installed.Subtract(new DateTime(1970, 1, 1)).Days * 24 * 60 * 60;
        // .Days keeps only whole days, so the value is the start of the install day; it is masked
        // and then sealed under Licence.cryptKey.
        byte[] plain = BitConverter.GetBytes(seconds ^ -0x33333334), cookie;
        using (var lib = new CryptIF())
        {
            lib.ccaLib_setKey(Licence.cryptKey);
            cookie = new byte[lib.ccaLib_getEncryptionBufferSize(plain.Length)];
            lib.ccaLib_getEncryption(plain, plain.Length, cookie);
        }
        InstallReg.setCnsRegistryKey1(cookie);

        // Both the file and key 1 date the install 40 days back, so the check must fail.
        Assert.False(new Licence().EvveRa_Licence("app.exe", folder, true));
    }
}
