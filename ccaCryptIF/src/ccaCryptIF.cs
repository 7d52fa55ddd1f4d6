/*
 * Wraps a native library, loaded at run time, behind managed methods that set a key, size buffers,
 * and encrypt or decrypt byte arrays. The constructor loads the library and, for each of five
 * exported functions, builds a delegate whose target is a method emitted into a fresh in-memory
 * assembly; that method pushes its arguments and makes an unmanaged stdcall to the export's
 * address. The public wrappers just forward to those delegates, so they must not be called after
 * Dispose or finalization unloads the library.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;

namespace ccaCryptIF
{
	public class ccaCryptIF: IDisposable
	{
		[DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Auto)]
		private static extern IntPtr LoadLibrary(string lpFileName);
		[DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
		private static extern bool FreeLibrary(IntPtr hModule);
		[DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi)]
		private static extern IntPtr GetProcAddress(IntPtr hModule,string lpProcName);

		/// <summary>
		/// Module handle from LoadLibrary; it is set to zero once Dispose runs, so a second Dispose
		/// does nothing.
		/// </summary>
		private IntPtr hccaCrypt;
		
		//define delegate corresponds to API
		private delegate void CCAsetKey(byte[] key);
		private delegate int CCAgetEncryptionBufferSize(int inSize);
		private delegate int CCAgetDecryptionBufferSize(byte[] inData,int inSize);
		private delegate int CCAgetEncryption(byte[] inData,int inSize,byte[] outData);
		private delegate int CCAgetDecryption(byte[] inData,int inSize,byte[] outData);

		//define instance for delegate
		private CCAsetKey msetKey;
		private CCAgetEncryptionBufferSize mgetEncryptionBufferSize;
		private CCAgetDecryptionBufferSize mgetDecryptionBufferSize;
		private CCAgetEncryption mgetEncryption;
		private CCAgetDecryption mgetDecryption;

		#region Dynamic library import
		/// <summary>
		/// Throws DllNotFoundException if the library can't be loaded, and
		/// EntryPointNotFoundException through MethodGen if any of the five exports is missing.
		/// </summary>
		public ccaCryptIF()
		{
			this.hccaCrypt = LoadLibrary("ccaCrypt.dll");
			if(this.hccaCrypt==IntPtr.Zero) throw new DllNotFoundException("ccaCrypt.dll");
			this.msetKey = (CCAsetKey)MethodGen(typeof(CCAsetKey),"setKey");
			this.mgetEncryptionBufferSize = (CCAgetEncryptionBufferSize)MethodGen(typeof(CCAgetEncryptionBufferSize),"getEncryptionBufferSize");
			this.mgetDecryptionBufferSize = (CCAgetDecryptionBufferSize)MethodGen(typeof(CCAgetDecryptionBufferSize),"getDecryptionBufferSize");
			this.mgetEncryption = (CCAgetEncryption)MethodGen(typeof(CCAgetEncryption),"getEncryption");
			this.mgetDecryption = (CCAgetDecryption)MethodGen(typeof(CCAgetDecryption),"getDecryption");
		}
		/// <summary>
		/// Runs the same unload as Dispose, so an undisposed instance releases the library when
		/// collected.
		/// </summary>
		~ccaCryptIF()
		{
			this.Dispose();
		}

		public void Dispose()
		{
			if(this.hccaCrypt!=IntPtr.Zero)
			{
				FreeLibrary(this.hccaCrypt);
			}
			this.hccaCrypt = IntPtr.Zero;
		}

		/// <summary>
		/// Builds a delegate of type methodType that calls the export methodName. The emitted
		/// method copies the parameter types of the delegate's Invoke, so for CCAgetEncryption it
		/// takes three: byte[], int, byte[].
		/// </summary>
		private Delegate MethodGen(Type methodType,string methodName)
		{
			AppDomain domain = null;
			AssemblyName asmName = null;
			AssemblyBuilder asmBld = null;
			ModuleBuilder modBld = null;
			TypeBuilder typeBld = null;
			MethodInfo methodInfo = null;
			ParameterInfo[] parameters = null;
			Type[] typeParams = null;
			MethodBuilder methodBld = null;
			ILGenerator ilGen = null;
			Type hiddenType = null;
			object hiddenObj = null;
			try
			{
				domain = Thread.GetDomain();
				asmName = new AssemblyName();
				asmName.Name = "MyAsm";
				asmBld = domain.DefineDynamicAssembly(asmName,AssemblyBuilderAccess.Run);
				modBld = asmBld.DefineDynamicModule("MyMod");
				typeBld = modBld.DefineType("MyTyp",TypeAttributes.Public);
				methodInfo = methodType.GetMethod("Invoke");
				parameters = methodInfo.GetParameters();
				typeParams = new Type[parameters.Length];
				for(int i=0;i<parameters.Length;i++)
				{
					typeParams[i] = parameters[i].ParameterType;
				}
				methodBld = typeBld.DefineMethod("MyMethod",MethodAttributes.Public,methodInfo.ReturnType,typeParams);
				ilGen = methodBld.GetILGenerator();
				// Argument 0 is the emitted instance itself, so loading starts at 1 and pushes
				// only the caller's arguments, in order, for the call.
				for(int n=1;n<=typeParams.Length;n++)
				{
					ilGen.Emit(OpCodes.Ldarg,n);	//read parameters
				}
				IntPtr procAddress = GetProcAddress(this.hccaCrypt,methodName);
				if(procAddress==IntPtr.Zero) throw new EntryPointNotFoundException(methodName);
				ilGen.Emit(OpCodes.Ldc_I8,procAddress.ToInt64());	//src address
				// Converts the 64-bit constant to a native-sized pointer, which calli expects as
				// its target on top of the arguments.
				ilGen.Emit(OpCodes.Conv_I);
				ilGen.EmitCalli(OpCodes.Calli,CallingConvention.StdCall,methodInfo.ReturnType,typeParams);			//call API
				ilGen.Emit(OpCodes.Ret);																			//return
				hiddenType = typeBld.CreateType();
				hiddenObj = Activator.CreateInstance(hiddenType);
				// Binds the delegate to a new instance of the emitted type, so the delegate keeps
				// that object alive.
				return Delegate.CreateDelegate(methodType,hiddenObj,"MyMethod");
			}
			finally
			{
				domain = null;
				asmName = null;
				asmBld = null;
				modBld = null;
				typeBld = null;
				methodInfo = null;
				parameters = null;
				typeParams = null;
				methodBld = null;
				ilGen = null;
				hiddenType = null;
				hiddenObj = null;
			}
		}
		#endregion Dynamic library import

		#region external functions
		/// <summary>
		/// Hands the key array straight to the native setKey; any length rules are up to the
		/// library.
		/// </summary>
		public void ccaLib_setKey(byte[] key)
		{
			this.msetKey(key);
		}

		/// <summary>
		/// Returns the native size for inSize input bytes, which a caller can use to allocate
		/// outData for ccaLib_getEncryption.
		/// </summary>
		public int ccaLib_getEncryptionBufferSize(int inSize)
		{
			return this.mgetEncryptionBufferSize(inSize);
		}

		/// <summary>
		/// Passes the input bytes as well as inSize to the native export and returns its result
		/// unchanged.
		/// </summary>
		public int ccaLib_getDecryptionBufferSize(byte[] inData,int inSize)
		{
			return this.mgetDecryptionBufferSize(inData,inSize);
		}

		/// <summary>
		/// The native code writes into outData, which is not resized here, so it must already be
		/// large enough.
		/// </summary>
		public int ccaLib_getEncryption(byte[] inData,int inSize,byte[] outData)
		{
			return this.mgetEncryption(inData,inSize,outData);
		}

		/// <summary>
		/// As with encryption, outData is passed as given and must already be sized, for example
		/// from ccaLib_getDecryptionBufferSize.
		/// </summary>
		public int ccaLib_getDecryption(byte[] inData,int inSize,byte[] outData)
		{
			return this.mgetDecryption(inData,inSize,outData);
		}
		#endregion
	}
}
