/*
 * Tests ccaCryptNet end to end on files in fresh temporary folders. Files are packed with
 * doEncryptFromFiles under a password and a global signature, then the tests check the
 * eReturnValue codes, the output names and what doDecryptFromFiles restores or refuses. Failure
 * cases also assert that the target folder stays empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ccaCrypt.Net;
using Xunit;
using R = ccaCrypt.Net.ccaCryptNet.eReturnValue;

public class CryptNetTests
{
    /// <summary>
    /// Global signature string shared with FolderTests; unpacking with any other string yields
    /// er_PasswordFailGlobalSigneture.
    /// </summary>
    internal const string Global = "ccaCrypt.Net";

    internal static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // Two files chosen in the file dialog: bare names plus full paths.
    static string Pack(List<string> steps)
    {
        string dir = NewDir(), outDir = NewDir();
        File.WriteAllText(Path.Combine(dir, "a.txt"), "alpha");
        File.WriteAllBytes(Path.Combine(dir, "b.bin"), new byte[] { 0, 1, 2, 255 });
        using (var c = new ccaCryptNet())
        {
            // Records the name given at each progress report so the test can see which files were
            // handled.
            c.evtProgress += (total, current, name) => steps.Add(name);
            // The first array holds the names stored in the pack and the second the paths read,
            // paired by index.
            Assert.Equal(R.er_OK, c.doEncryptFromFiles(new[] { "a.txt", "b.bin" },
                new[] { Path.Combine(dir, "a.txt"), Path.Combine(dir, "b.bin") }, outDir, "secret", Global));
        }
        return Directory.GetFiles(outDir).Single();
    }

    [Fact]
    public void PackThenUnpackRestoresBothFilesAndReportsProgress()
    {
        var steps = new List<string>();
        string packed = Pack(steps);
        Assert.Contains(steps, s => s.Contains("a.txt"));
        // The pack is named by 17 digits, an underscore, the first stored name and .packed.
        Assert.Matches(@"^\d{17}_a\.txt\.packed$", Path.GetFileName(packed));

        string back = NewDir();
        using (var c = new ccaCryptNet())
            Assert.Equal(R.er_OK, c.doDecryptFromFiles(new[] { packed }, back, "secret", Global));
        // Unpacking makes one folder named by 17 digits and writes each file inside it with a
        // prefix ending in an underscore, hence the *_a.txt patterns.
        string made = Directory.GetDirectories(back).Single();
        Assert.Matches(@"^\d{17}$", Path.GetFileName(made));
        Assert.Equal("alpha", File.ReadAllText(Directory.GetFiles(made, "*_a.txt").Single()));
        Assert.Equal(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(Directory.GetFiles(made, "*_b.bin").Single()));
    }

    [Fact]
    public void UnpackRefusesAnotherPasswordOrGlobalSignature()
    {
        string packed = Pack(new List<string>()), back = NewDir();
        using (var c = new ccaCryptNet())
        {
            // With a wrong password the local signature check fails; with the right password but
            // another global string the global check fails.
            Assert.Equal(R.er_PasswordFailLocalSigneture, c.doDecryptFromFiles(new[] { packed }, back, "wrong", Global));
            Assert.Equal(R.er_PasswordFailGlobalSigneture, c.doDecryptFromFiles(new[] { packed }, back, "secret", "other.Product"));
        }
        Assert.Empty(Directory.GetFileSystemEntries(back));
    }

    [Fact]
    public void UnpackOfAFileThatIsNoPackWritesNothing()
    {
        string dir = NewDir(), back = NewDir(), fake = Path.Combine(dir, "x.packed");
        // The 100 bytes count up from 0 to 99 and form no pack, so any code other than er_OK
        // passes.
        File.WriteAllBytes(fake, Enumerable.Range(0, 100).Select(i => (byte)i).ToArray());
        using (var c = new ccaCryptNet())
            Assert.NotEqual(R.er_OK, c.doDecryptFromFiles(new[] { fake }, back, "secret", Global));
        Assert.Empty(Directory.GetFileSystemEntries(back));
    }

    [Fact]
    public void UnpackWritesNoStoredNameOutsideItsFolder()
    {
        string dir = NewDir(), outDir = NewDir(), back = NewDir();
        File.WriteAllText(Path.Combine(dir, "a.txt"), "alpha");
        using (var c = new ccaCryptNet())
        {
            // Packing accepts a stored name that climbs out with ..\\, and the test relies on
            // unpack rejecting the whole pack with er_InvalidPackFile.
            Assert.Equal(R.er_OK, c.doEncryptFromFiles(new[] { "a.txt", "..\\a.txt" }, new[] { Path.Combine(dir, "a.txt"), Path.Combine(dir, "a.txt") }, outDir, "secret", Global));
            Assert.Equal(R.er_InvalidPackFile, c.doDecryptFromFiles(Directory.GetFiles(outDir), back, "secret", Global));
        }
        // From the timestamp folder inside back, ..\\a.txt would resolve to back\\a.txt, so that
        // file must not exist.
        Assert.False(File.Exists(Path.Combine(back, "a.txt")));
    }

    [Fact]
    public void PackOfAFileThatStaysLockedFailsInsteadOfWaitingForever()
    {
        string dir = NewDir(), outDir = NewDir(), file = Path.Combine(dir, "a.txt");
        File.WriteAllText(file, "alpha");
        using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        using (var c = new ccaCryptNet())
        {
            // The pack runs on a worker, so a pack that never ends shows up as a failed 60-second
            // wait rather than a hung test.
            var pack = Task.Run(() => c.doEncryptFromFiles(new[] { "a.txt" }, new[] { file }, outDir, "secret", Global));
            Assert.True(pack.Wait(TimeSpan.FromSeconds(60)));
            // A source that stays locked is reported as er_Parameter.
            Assert.Equal(R.er_Parameter, pack.Result);
        }
        Assert.Empty(Directory.GetFileSystemEntries(outDir));
    }

    [Fact]
    public void PackOfFileArraysOfDifferentLengthsFails()
    {
        string outDir = NewDir();
        using (var c = new ccaCryptNet())
            Assert.Equal(R.er_Unknown, c.doEncryptFromFiles(new[] { "a.txt", "b.txt" }, new[] { "/tmp/a.txt" }, outDir, "secret", Global));
        Assert.Empty(Directory.GetFileSystemEntries(outDir));
    }
}
