// Stand-in for System.Runtime.MemoryFailPoint of the .NET Framework, whose constructor throws
// NotImplementedException under Mono. Compiled into ccaCryptNet only off Windows; it checks the
// requested megabytes against MemAvailable in /proc/meminfo.
using System;
using System.IO;

namespace System.Runtime
{
    internal sealed class MemoryFailPoint : IDisposable
    {
        public MemoryFailPoint(int sizeInMegabytes)
        {
            if (sizeInMegabytes <= 0) throw new ArgumentOutOfRangeException("sizeInMegabytes");
            foreach (string line in File.ReadAllLines("/proc/meminfo"))
            {
                if (!line.StartsWith("MemAvailable:")) continue;
                long availableKB = long.Parse(line.Substring(13).Trim().Split(' ')[0]);
                if (sizeInMegabytes > availableKB / 1024) throw new InsufficientMemoryException();
            }
        }

        public void Dispose()
        {
        }
    }
}
