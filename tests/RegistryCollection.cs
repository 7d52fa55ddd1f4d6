using System;
using Microsoft.Win32;
using Xunit;

// Tests that use the registry share Mono's file store in a temporary folder and run one by one.
[CollectionDefinition("Registry")]
public class RegistryCollection : ICollectionFixture<RegistryCollection.Store>
{
    public class Store
    {
        public Store()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", CryptNetTests.NewDir());
        }
    }

    public const string ProductKey = @"SOFTWARE\ZenveTo\発見伝";

    public static void Clear()
    {
        Registry.LocalMachine.DeleteSubKeyTree(ProductKey, false);
    }
}
