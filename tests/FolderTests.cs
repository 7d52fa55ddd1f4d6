/*
 * Reaches FileEncDecForm's private members through reflection. One test turns a chosen folder into
 * the name and path lists that doEncryptFromFiles takes and round-trips them. The other checks
 * that the form is disabled while EncryptFile runs and enabled again afterwards.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ccaCrypt.Net;
using ViewerAllUser.Forms;
using Xunit;
using R = ccaCrypt.Net.ccaCryptNet.eReturnValue;

public class FolderTests
{
    [Fact]
    public void ChosenFolderPacksAsItsNameAndUnpacksIntoTheSameTree()
    {
        string root = CryptNetTests.NewDir(), proj = Path.Combine(root, "Proj");
        Directory.CreateDirectory(Path.Combine(proj, "sub"));
        File.WriteAllText(Path.Combine(proj, "a.txt"), "top");
        File.WriteAllText(Path.Combine(proj, "sub", "c.txt"), "nested");

        // GetFolderToFileList fills the two ArrayLists passed in, so they are kept in args to be
        // read after Invoke.
        var args = new object[] { proj, new ArrayList(), new ArrayList() };
        using (var form = new FileEncDecForm())
            Assert.True((bool)typeof(FileEncDecForm).GetMethod("GetFolderToFileList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args));
        string[] names = ((ArrayList)args[1]).Cast<string>().ToArray(), full = ((ArrayList)args[2]).Cast<string>().ToArray();
        // Names start with the folder's own name and use backslashes. A subfolder gets its own
        // entry ending in a backslash, placed before its files.
        Assert.Equal(new[] { "Proj\\a.txt", "Proj\\sub\\", "Proj\\sub\\c.txt" }, names);

        string outDir = CryptNetTests.NewDir(), back = CryptNetTests.NewDir();
        using (var c = new ccaCryptNet())
            Assert.Equal(R.er_OK, c.doEncryptFromFiles(names, full, outDir, "pw", CryptNetTests.Global));
        string packed = Directory.GetFiles(outDir).Single();
        Assert.Matches(@"^\d{17}_Proj\.packed$", Path.GetFileName(packed));
        using (var c = new ccaCryptNet())
            Assert.Equal(R.er_OK, c.doDecryptFromFiles(new[] { packed }, back, "pw", CryptNetTests.Global));
        // Unlike single files, a folder's tree comes back under the timestamp folder with its
        // plain names.
        string made = Path.Combine(Directory.GetDirectories(back).Single(), "Proj");
        Assert.Equal("top", File.ReadAllText(Path.Combine(made, "a.txt")));
        Assert.Equal("nested", File.ReadAllText(Path.Combine(made, "sub", "c.txt")));
    }

    [Fact]
    public void WindowTakesNoClicksWhileItPacks()
    {
        string dir = CryptNetTests.NewDir(), file = Path.Combine(dir, "a.txt");
        File.WriteAllText(file, "alpha");
        using (var form = new FileEncDecForm())
        {
            // Writes the private fields EncryptFile reads: stored names, full paths, output folder
            // and password.
            void Set(string field, object value) => typeof(FileEncDecForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, value);
            Set("strBefFileList", new[] { "a.txt" });
            Set("strBefFileListFull", new[] { file });
            Set("strAftFilePass", CryptNetTests.NewDir());
            Set("strHkPassWord", "pw");
            form.Show();
            // Runs at the first message pump of the progress reports, as a click would.
            bool enabledWhilePacking = true;
            // enabledWhilePacking starts as true, so if the posted delegate never runs, the False
            // assertion below fails.
            form.BeginInvoke((MethodInvoker)(() => enabledWhilePacking = form.Enabled));
            Assert.Equal(R.er_OK, typeof(FileEncDecForm).GetMethod("EncryptFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null));
            Assert.False(enabledWhilePacking);
            // Once EncryptFile returns, the form must be enabled again.
            Assert.True(form.Enabled);
        }
    }
}
