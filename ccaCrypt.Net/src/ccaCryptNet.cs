/*
 * Packs a set of files into one AES-encrypted blob, and unpacks such blobs into a new timestamped
 * folder. ccaCryptNet reads each input file into a tagAES item, and tagAES.encrypt serializes the
 * header and items with toByte before running them through Rijndael in CBC mode. tagAES.decrypt
 * reverses the cipher and toField parses the layout, checking the two signature strings against
 * the caller's. The tagAES value in the aes field is the shared state: each public operation fills
 * in its header, key, IV and items, and its finally block clears them again. Progress calls pass
 * from tagAES through aes_evtProgress to the outer evtProgress subscribers.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace ccaCrypt.Net
{
    /// <summary>
    /// Each do* call is self-contained: it resets the nested tagAES state at the start and clears
    /// it in its finally block, so nothing from one call carries into the next.
    /// </summary>
    public class ccaCryptNet : IDisposable
    {
        /// <summary>
        /// A mutable struct held by value in the aes field. Every caller goes through this.aes, so
        /// the methods change the field itself rather than a copy.
        /// </summary>
        private struct tagAES
        {
            /// <summary>
            /// On disk the three strings are written as global signature, then local signature,
            /// then total count, which is not the order they are declared in.
            /// </summary>
            public struct tagHeader
            {
                /// <summary>
                /// Decimal text of the item count. toField rejects the blob unless this parses to a
                /// positive integer.
                /// </summary>
                public string totalCount;
                public string localSigneture;
                public string globalSigneture;
            };
            /// <summary>
            /// Every string-to-byte conversion on both sides uses this encoding, so each stored
            /// length is a byte count in it, not a character count. Packing and unpacking must
            /// therefore see the same Default encoding for lengths and text to match.
            /// </summary>
            private static System.Text.Encoding defEnc = System.Text.Encoding.Default;
            public delegate void delProgress(int totalCount, int currentCount, string fName);
            /// <summary>
            /// One packed entry: a relative name, its bytes, and a timestamp written before and
            /// after the data.
            /// </summary>
            public struct tagItem{
                /// <summary>
                /// Written as digits only. toField fails the whole blob with er_InvalidPackFile if
                /// this or nowDateFooter does not parse as Int64.
                /// </summary>
                public string nowDateHeader;
                /// <summary>
                /// A name ending in a backslash marks a directory entry. Such an entry carries
                /// empty data, and doDecryptFromFiles recreates it as a folder.
                /// </summary>
                public string orgFileName;
                public byte[] data;
                public string nowDateFooter;
            }
            /// <summary>
            /// key and iv go straight to CreateEncryptor and CreateDecryptor, so they must be 16
            /// bytes to match the 128-bit key and block size set there.
            /// </summary>
            private byte[] key;
            private byte[] iv;

            public tagHeader aesHead;
            public tagItem[] aesItems;

            private delProgress progressHandler;
            /// <summary>
            /// Plain add/remove with no locking, unlike the outer class's event.
            /// </summary>
            public event delProgress evtProgress
            {
                add{
                    progressHandler += value;
                }
                remove{
                    progressHandler -= value;
                }
            }

            public byte[] KEY { get { return key; } set{key = value;} }
            public byte[] IV { get { return iv; } set{iv = value;} }

            /// <summary>
            /// Every method sends diagnostic text here. The body is empty, so these messages go
            /// nowhere.
            /// </summary>
            public void dumpStr(string buf)
            {
            }

            /// <summary>
            /// Checks all fields, computes the exact byte size, allocates once and writes each
            /// string as a 4-byte BitConverter length followed by its bytes. Example with
            /// single-byte characters: global "ab", local "c" and count "1" take 4+2+4+1+4+1 = 16
            /// bytes. One item with 17-digit timestamps, name "a.txt" and 3 data bytes takes
            /// 4+17+4+5+4+3+4+17 = 58, so obuf is 74 bytes.
            /// </summary>
            private eReturnValue toByte(out byte[] obuf)
            {
                dumpStr("tagAES.toByte(): start");
                eReturnValue rv = eReturnValue.er_Unknown;
                obuf = null;
                MemoryStream oMemoryStream = null;
                try
                {
                    // parameter check
                    dumpStr("tagAES.toByte(): tagAES.aesHead parameter check start");
                    // An empty header field, or an empty field in any item, throws
                    // ArgumentException, which becomes er_Parameter below.
                    if (string.IsNullOrEmpty(aesHead.totalCount) == true) throw new System.ArgumentException();
                    if (string.IsNullOrEmpty(aesHead.localSigneture) == true) throw new System.ArgumentException();
                    if (string.IsNullOrEmpty(aesHead.globalSigneture) == true) throw new System.ArgumentException();
                    dumpStr("tagAES.toByte(): tagAES.aesItems parameter check start");
                    int i;
                    // A null aesItems throws NullReferenceException here. Only the general catch
                    // takes it, so the result stays er_Unknown.
                    for (i = 0; i < aesItems.Length; i++)
                    {
                        if (string.IsNullOrEmpty(aesItems[i].nowDateHeader) == true) throw new System.ArgumentException();
                        dumpStr("tagAES.toByte():    nowDateHeader is " + aesItems[i].nowDateHeader);
                        if (string.IsNullOrEmpty(aesItems[i].orgFileName) == true) throw new System.ArgumentException();
                        dumpStr("tagAES.toByte():    orgFileName is " + aesItems[i].orgFileName);
                        if (string.IsNullOrEmpty(aesItems[i].nowDateFooter) == true) throw new System.ArgumentException();
                        dumpStr("tagAES.toByte():    nowDateFooter is " + aesItems[i].nowDateFooter);
                        if (aesItems[i].data == null) throw new System.ArgumentException();
                        dumpStr("tagAES.toByte():    data length is " + aesItems[i].data.Length);
                    }

                    // calc buffer
                    int iTotalCountLen = defEnc.GetBytes(aesHead.totalCount).Length;
                    int iLocalSignetureLen = defEnc.GetBytes(aesHead.localSigneture).Length;
                    int iGlobalSignetureLen = defEnc.GetBytes(aesHead.globalSigneture).Length;
                    // The terms are summed in a different order from the writes below, but the
                    // total is the same.
                    int iTotalLen = (sizeof(Int32)) + iTotalCountLen + sizeof(Int32) + iLocalSignetureLen + sizeof(Int32) + iGlobalSignetureLen;

                    dumpStr("tagAES.toByte(): tagAES.aesHead parameter length list");
                    dumpStr("tagAES.toByte():     totalCountLen = " + iTotalCountLen);
                    dumpStr("tagAES.toByte():     localSignetureLen = " + iLocalSignetureLen);
                    dumpStr("tagAES.toByte():     globalSignetureLen = " + iGlobalSignetureLen);

                    int[] iNowDateHeaderLen = new int[aesItems.Length];
                    int[] iorgFileNameLen = new int[aesItems.Length];
                    int[] iNowDateFooterLen = new int[aesItems.Length];
                    int[] iDataLen = new int[aesItems.Length];
                    for (i = 0; i < aesItems.Length; i++)
                    {
                        // Each item triggers a progress call in this sizing pass and again in the
                        // copy pass, so subscribers see the count run from 1 to n twice.
                        if (progressHandler != null) { progressHandler(aesItems.Length, i + 1, "メモリ確保..." + Path.GetFileName(aesItems[i].orgFileName)); }

                        iNowDateHeaderLen[i] = defEnc.GetBytes(aesItems[i].nowDateHeader).Length;
                        iorgFileNameLen[i] = defEnc.GetBytes(aesItems[i].orgFileName).Length;
                        iNowDateFooterLen[i] = defEnc.GetBytes(aesItems[i].nowDateFooter).Length;
                        iDataLen[i] = aesItems[i].data.Length;

                        // The four length prefixes plus the bytes of one item. The write order
                        // below is header, name, data, footer, which differs from this sum's order
                        // but gives the same total.
                        iTotalLen += (sizeof(Int32)) + iNowDateHeaderLen[i] + (sizeof(Int32)) + iorgFileNameLen[i] + (sizeof(Int32)) + iNowDateFooterLen[i] + (sizeof(Int32)) + iDataLen[i];

                        dumpStr("tagAES.toByte(): tagAES.aesItems[" + i + "] parameter length list");
                        dumpStr("tagAES.toByte():     nowDateHeaderLen = " + iNowDateHeaderLen[i]);
                        dumpStr("tagAES.toByte():     orgFileNameLen = " + iorgFileNameLen[i]);
                        dumpStr("tagAES.toByte():     nowDateFooterLen = " + iNowDateFooterLen[i]);
                        dumpStr("tagAES.toByte():     dataLen = " + iDataLen[i]);
                    }

                    // Whole megabytes, rounded down, with a minimum of 1: 3,500,000 bytes gives 3,
                    // and 500,000 gives 0, raised to 1.
                    int size = iTotalLen / 1024 / 1024;
                    // The MemoryFailPoint constructor throws InsufficientMemoryException when the
                    // memory cannot be had, which becomes er_OutOfMemory. It is disposed at once,
                    // so it is only a check and nothing stays reserved.
                    MemoryFailPoint oMemoryFailPoint = new MemoryFailPoint(size == 0 ? 1 : size);
                    oMemoryFailPoint.Dispose();
                    oMemoryFailPoint = null;

                    // alloc buffer
                    obuf = new byte[iTotalLen];
                    dumpStr("tagAES.toByte():     obuf.Length = " + obuf.Length);
                    // The stream wraps the fixed-size obuf and cannot grow. Any write beyond the
                    // computed total throws, and only the general catch handles that. The header
                    // goes first in the order global signature, local signature, count, which is
                    // the order toField reads it back.
                    oMemoryStream = new MemoryStream(obuf);

                    // memory copy
                    oMemoryStream.Write(BitConverter.GetBytes(iGlobalSignetureLen), 0, (sizeof(Int32)));
                    oMemoryStream.Write(defEnc.GetBytes(aesHead.globalSigneture), 0, iGlobalSignetureLen);
                    oMemoryStream.Write(BitConverter.GetBytes(iLocalSignetureLen), 0, (sizeof(Int32)));
                    oMemoryStream.Write(defEnc.GetBytes(aesHead.localSigneture), 0, iLocalSignetureLen);
                    oMemoryStream.Write(BitConverter.GetBytes(iTotalCountLen), 0, (sizeof(Int32)));
                    oMemoryStream.Write(defEnc.GetBytes(aesHead.totalCount), 0, iTotalCountLen);

                    for (i = 0; i < aesItems.Length; i++)
                    {
                        if (progressHandler != null) { progressHandler(aesItems.Length, i + 1, "マッピング中..." + Path.GetFileName(aesItems[i].orgFileName)); }

                        // The item field order here is header, name, data, footer, and toField
                        // reads in exactly this order.
                        oMemoryStream.Write(BitConverter.GetBytes(iNowDateHeaderLen[i]), 0, (sizeof(Int32)));
                        oMemoryStream.Write(defEnc.GetBytes(aesItems[i].nowDateHeader), 0, iNowDateHeaderLen[i]);
                        oMemoryStream.Write(BitConverter.GetBytes(iorgFileNameLen[i]), 0, (sizeof(Int32)));
                        oMemoryStream.Write(defEnc.GetBytes(aesItems[i].orgFileName), 0, iorgFileNameLen[i]);
                        oMemoryStream.Write(BitConverter.GetBytes(iDataLen[i]), 0, (sizeof(Int32)));
                        oMemoryStream.Write(aesItems[i].data, 0, iDataLen[i]);
                        oMemoryStream.Write(BitConverter.GetBytes(iNowDateFooterLen[i]), 0, (sizeof(Int32)));
                        oMemoryStream.Write(defEnc.GetBytes(aesItems[i].nowDateFooter), 0, iNowDateFooterLen[i]);
                    }

                    dumpStr("tagAES.toByte(): memory stream write ok");

                    rv = eReturnValue.er_OK;
                }
                catch (System.ArgumentException e)
                {
                    // obuf may already be allocated and partly written when a failure lands here.
                    // Callers must go by rv, not by obuf being non-null.
                    rv = eReturnValue.er_Parameter;
                    this.dumpStr("tagAES.toByte(): " + e.ToString());
                }
                catch (InsufficientMemoryException e)
                {
                    rv = eReturnValue.er_OutOfMemory;
                    this.dumpStr("tagAES.toByte(): " + e.ToString());
                }
                catch (Exception e){
                    this.dumpStr("tagAES.toByte(): " + e.ToString());
                }
                finally
                {
                    if (oMemoryStream != null)
                    {
                        oMemoryStream.Flush();
                        oMemoryStream.Close();
                        oMemoryStream.Dispose();
                    }
                    oMemoryStream = null;
                }
                this.dumpStr("tagAES.toByte(): end");
                return rv;
            }

            /// <summary>
            /// Clears the current header and items first, then reads the buffer in the order toByte
            /// wrote it. Errors map as follows: a global signature mismatch throws IOException
            /// (er_PasswordFailGlobalSigneture), a local mismatch throws AuthenticationException
            /// (er_PasswordFailLocalSigneture), and a bad count or timestamp throws FormatException
            /// (er_InvalidPackFile). On failure the struct keeps whatever was filled in before the
            /// error.
            /// </summary>
            private eReturnValue toField(ref byte[] ibuf, string localSigneture, string globalSigneture)
            {
                dumpStr("tagAES.toField(): start");
                eReturnValue rv = eReturnValue.er_Unknown;

                this.aesHead.totalCount = "";
                this.aesHead.localSigneture = "";
                this.aesHead.globalSigneture = "";
                // This runs before the try, so aesItems must not be null. doDecryptFromFiles makes
                // sure of that by resizing it to zero first, since Array.Resize on a null
                // reference creates a new array.
                for (int i = 0; i < aesItems.Length; i++)
                {
                    aesItems[i].data = null;
                    aesItems[i].nowDateHeader = null;
                    aesItems[i].nowDateFooter = null;
                    aesItems[i].orgFileName = null;
                }
                Array.Resize<tagItem>(ref aesItems, 0);
                    
                MemoryStream oMemoryStream = null;
                byte[] temp = null;
                try
                {
                    // An empty expected signature is rejected before the buffer is touched and
                    // gives er_Parameter.
                    if (string.IsNullOrEmpty(localSigneture) == true) throw new System.ArgumentException();
                    if (string.IsNullOrEmpty(globalSigneture) == true) throw new System.ArgumentException();
                    oMemoryStream = new MemoryStream(ibuf);

                    temp = new byte[(sizeof(Int32))];
                    oMemoryStream.Read(temp, 0, temp.Length);
                    // The byte length is compared before the string is read. A wrong length fails
                    // at once without allocating a buffer of the stored size. For example, an
                    // expected "abc" is 3 bytes, and a stored prefix of 5 fails here.
                    int iCheckLen = defEnc.GetBytes(globalSigneture).Length;
                    dumpStr("tagAES.toField(): checkStringLen = " + iCheckLen);
                    int iSignstureLen = BitConverter.ToInt32(temp,0);
                    if (iCheckLen != iSignstureLen) throw new System.IO.IOException();
                    dumpStr("tagAES.toField(): globalSigneture string length compare OK");

                    temp = new byte[iSignstureLen];
                    oMemoryStream.Read(temp, 0, temp.Length);
                    string strSigneture = defEnc.GetString(temp);
                    dumpStr("tagAES.toField(): parameter globalSigneture read");
                    if ( strSigneture != globalSigneture ) throw new System.IO.IOException();
                    dumpStr("tagAES.toField(): globalSigneture string compare OK");
                    this.aesHead.globalSigneture = strSigneture;

                    temp = new byte[(sizeof(Int32))];
                    oMemoryStream.Read(temp, 0, temp.Length);
                    iCheckLen = defEnc.GetBytes(localSigneture).Length;
                    dumpStr("tagAES.toField(): checkStringLen = " + iCheckLen);
                    iSignstureLen = BitConverter.ToInt32(temp, 0);
                    // A local-signature failure uses a different exception type from the global
                    // one so that the catches below can return different codes.
                    if (iCheckLen != iSignstureLen) throw new System.Security.Authentication.AuthenticationException();
                    dumpStr("tagAES.toField(): localSigneture string length compare OK");

                    temp = new byte[iSignstureLen];
                    oMemoryStream.Read(temp, 0, temp.Length);
                    strSigneture = defEnc.GetString(temp);
                    dumpStr("tagAES.toField(): parameter localSigneture read");
                    if (strSigneture != localSigneture) throw new System.Security.Authentication.AuthenticationException();
                    dumpStr("tagAES.toField(): localSigneture string compare OK");
                    this.aesHead.localSigneture = strSigneture;

                    temp = new byte[(sizeof(Int32))];
                    oMemoryStream.Read(temp, 0, temp.Length);
                    // This length is not compared with anything. A negative value makes the
                    // allocation below throw, which gives er_Unknown.
                    int ibuf_totalCountLen = BitConverter.ToInt32(temp, 0);
                    dumpStr("tagAES.toField(): ibuf_totalCountLen = " + ibuf_totalCountLen);

                    temp = new byte[ibuf_totalCountLen];
                    oMemoryStream.Read(temp, 0, temp.Length);
                    this.aesHead.totalCount = defEnc.GetString(temp);
                    int iTotalCount = -1;
                    // TryParse leaves iTotalCount at 0 on failure, so "x" gives 0 and is rejected
                    // by the next line the same way "0" or "-2" is, while "3" passes.
                    Int32.TryParse(this.aesHead.totalCount, out iTotalCount);
                    if (iTotalCount <= 0) throw new System.FormatException();
                    dumpStr("tagAES.toField(): totalCount string compare OK");

                    // This cannot fail, because the text was already shown to parse to a positive
                    // value.
                    int objCount = int.Parse(this.aesHead.totalCount);
                    long l;
                    for (int i = 0; i < objCount; i++)
                    {
                        // The array grows by one slot before each item is read, so after a failure
                        // it holds the items read so far plus the partly filled one.
                        Array.Resize<tagItem>(ref aesItems, aesItems.Length + 1);

                        if (progressHandler != null) { progressHandler(objCount, i + 1, "メモリ確保...#" + oMemoryStream.Position); }

                        temp = new byte[(sizeof(Int32))];
                        oMemoryStream.Read(temp, 0, temp.Length);
                        int ibuf_NowDateHeaderLen = BitConverter.ToInt32(temp, 0);

                        temp = new byte[ibuf_NowDateHeaderLen];
                        oMemoryStream.Read(temp, 0, temp.Length);
                        this.aesItems[i].nowDateHeader = defEnc.GetString(temp);
                        // Text that is not numeric sets l to -1 and is rejected. Text that is
                        // literally "-1" is rejected too.
                        if (Int64.TryParse(this.aesItems[i].nowDateHeader, out l) == false) l = -1;
                        if (l == -1) throw new System.FormatException();
                        this.dumpStr("tagAES.toField(): aesItems[" + i + "].nowDateHeader = " + this.aesItems[i].nowDateHeader);

                        temp = new byte[(sizeof(Int32))];
                        oMemoryStream.Read(temp, 0, temp.Length);
                        int ibuf_orgFileNameLen = BitConverter.ToInt32(temp, 0);

                        temp = new byte[ibuf_orgFileNameLen];
                        oMemoryStream.Read(temp, 0, temp.Length);
                        this.aesItems[i].orgFileName = defEnc.GetString(temp);
                        this.dumpStr("tagAES.toField(): aesItems[" + i + "].orgFileName = " + this.aesItems[i].orgFileName);

                        temp = new byte[(sizeof(Int32))];
                        oMemoryStream.Read(temp, 0, temp.Length);
                        int ibuf_dataLen = BitConverter.ToInt32(temp, 0);

                        // The stored length decides the size of the data buffer. The item gets
                        // exactly that many bytes, or zeros past the end if the stream ends early.
                        this.aesItems[i].data = new byte[ibuf_dataLen];
                        oMemoryStream.Read(this.aesItems[i].data, 0, this.aesItems[i].data.Length);
                        this.dumpStr("tagAES.toField(): ibuf_dataLen = " + ibuf_dataLen);

                        temp = new byte[(sizeof(Int32))];
                        oMemoryStream.Read(temp, 0, temp.Length);
                        int ibuf_NowDateFooterLen = BitConverter.ToInt32(temp, 0);

                        temp = new byte[ibuf_NowDateFooterLen];
                        oMemoryStream.Read(temp, 0, temp.Length);
                        this.aesItems[i].nowDateFooter = defEnc.GetString(temp);
                        this.dumpStr("tagAES.toField(): aesItems[" + i + "].nowDateFooter = " + this.aesItems[i].nowDateFooter);
                        if (Int64.TryParse(this.aesItems[i].nowDateFooter, out l) == false) l = -1;
                        if (l == -1) throw new System.FormatException();
                    }

                    rv = eReturnValue.er_OK;
                }
                catch (System.Security.Authentication.AuthenticationException e)
                {
                    rv = eReturnValue.er_PasswordFailLocalSigneture;
                    this.dumpStr("tagAES.toField(): " + e.ToString());
                }
                catch (System.IO.IOException e)
                {
                    rv = eReturnValue.er_PasswordFailGlobalSigneture;
                    this.dumpStr("tagAES.toField(): " + e.ToString());
                }
                catch (System.FormatException e)
                {
                    rv = eReturnValue.er_InvalidPackFile;
                    this.dumpStr("tagAES.toField(): " + e.ToString());
                }
                catch (ArgumentException e)
                {
                    rv = eReturnValue.er_Parameter;
                    this.dumpStr("tagAES.toField(): " + e.ToString());
                }
                catch (InsufficientMemoryException e)
                {
                    rv = eReturnValue.er_OutOfMemory;
                    this.dumpStr("tagAES.toField(): " + e.ToString());
                }
                catch (Exception e)
                {
                    rv = eReturnValue.er_Unknown;
                    this.dumpStr("tagAES.toField(): " + e.ToString());
                }
                finally
                {
                    if (oMemoryStream != null)
                    {
                        oMemoryStream.Close();
                        oMemoryStream.Dispose();
                    }
                    oMemoryStream = null;
                }
                this.dumpStr("tagAES.toField(): end");
                return rv;
            }

            /// <summary>
            /// Serializes with toByte, then encrypts with AES-128 in CBC mode with ISO10126
            /// padding. Padding always adds 1 to 16 bytes, so the output is the next multiple of 16
            /// strictly above the input: 74 bytes become 80, and 80 become 96. On success obuf
            /// holds the ciphertext; on failure it stays null.
            /// </summary>
            public eReturnValue encrypt(out byte[] obuf)
            {
                this.dumpStr("tagAES.encrypt(): start");
                eReturnValue rv = eReturnValue.er_Unknown;
                RijndaelManaged aes = null;
                MemoryStream stream = null;
                CryptoStream cStream = null;
                byte[] ibuf = null;
                obuf = null;
                try
                {
                    // Forces a collection so that memory from earlier runs is freed before the
                    // plaintext and ciphertext buffers are built.
                    GC.Collect();

                    rv = this.toByte(out ibuf);
                    // Returning here inside the try still runs the finally block below.
                    if (rv != eReturnValue.er_OK) return rv;

                    if (progressHandler != null) { progressHandler(int.Parse(aesHead.totalCount), int.Parse(aesHead.totalCount), "暗号化中..."); }

                    int size = ibuf.Length / 1024 / 1024;
                    MemoryFailPoint oMemoryFailPoint = new MemoryFailPoint(size == 0 ? 1 : size);
                    oMemoryFailPoint.Dispose();
                    oMemoryFailPoint = null;

                    aes = new RijndaelManaged();
                    aes.Mode = CipherMode.CBC;
                    aes.BlockSize = 128;
                    aes.KeySize = 128;
                    aes.Padding = PaddingMode.ISO10126;

                    stream = new MemoryStream();
                    cStream = new CryptoStream(stream, aes.CreateEncryptor(key, iv), CryptoStreamMode.Write);
                    // Both sizes are 1 MiB. The loop writes whole chunks and the tail is written
                    // after it. Example: 2,621,440 bytes gives loopCount 2, so two 1,048,576-byte
                    // writes leave offset at 2,097,152, and the last 524,288 bytes go in one
                    // write.
                    const int sizeLimit = 1048576;
                    const int fragmentSize = 1048576;
                    int loopCount = ibuf.Length / fragmentSize;
                    const int smallSize = sizeLimit;
                    Int32 offset = 0;
                    int loopCnt;
                    for (loopCnt = 0; loopCnt < loopCount; loopCnt++)
                    {
                        if (progressHandler != null) { progressHandler(loopCount, loopCnt + 1, "暗号化処理中"); }

                        cStream.Write(ibuf, offset, smallSize);
                        offset += smallSize;
                    }

                    if (offset != ibuf.Length)
                    {
                        cStream.Write(ibuf, offset, ibuf.Length - offset);
                    }

                    // Writes the padded final block. Without this call the stream would hold
                    // ciphertext with its last block missing.
                    cStream.FlushFinalBlock();
                    cStream.Close();

                    // The ciphertext is copied out before the finally block disposes the memory
                    // stream.
                    obuf = new byte[stream.ToArray().Length];
                    Array.ConstrainedCopy(stream.ToArray(), 0, obuf, 0, obuf.Length);

                    rv = eReturnValue.er_OK;
                }
                catch (InsufficientMemoryException e)
                {
                    rv = eReturnValue.er_OutOfMemory;
                    this.dumpStr("tagAES.encrypt(): " + e.ToString());
                }
                catch (OutOfMemoryException e)
                {
                    rv = eReturnValue.er_OutOfMemory;
                    this.dumpStr("tagAES.encrypt(): " + e.ToString());
                }
                catch (Exception e)
                {
                    rv = eReturnValue.er_Unknown;
                    this.dumpStr("tagAES.encrypt(): " + e.ToString());
                }
                finally
                {
                    if (cStream != null)
                    {
                        cStream.Clear();
                        cStream.Dispose();
                    }
                    cStream = null;
                    if (stream != null)
                    {
                        stream.Close();
                        stream.Dispose();
                    }
                    stream = null;
                    ibuf = null;
                    if (aes != null) aes.Clear();
                    aes = null;
                }
                this.dumpStr("tagAES.encrypt(): end");
                return rv;
            }

            /// <summary>
            /// Decrypts the whole buffer in one write, then parses the plaintext with toField,
            /// whose result becomes the return value. A wrong key or damaged data can surface
            /// either as a CryptographicException from FlushFinalBlock, which gives er_Unknown, or
            /// as a signature mismatch in toField.
            /// </summary>
            public eReturnValue decrypt(ref byte[] ibuf, string localSigneture, string globalSigneture)
            {
                this.dumpStr("tagAES.decrypt(): start");
                eReturnValue rv = eReturnValue.er_Unknown;
                RijndaelManaged aes = null;
                MemoryStream stream = null;
                CryptoStream cStream = null;
                byte[] obuf = null;
                try
                {
                    // aesHead.totalCount is read before anything is decrypted. For the first file
                    // it is the "0" set by doDecryptFromFiles; for later files it is the count
                    // parsed from the previous file.
                    if (progressHandler != null) { progressHandler(int.Parse(aesHead.totalCount), int.Parse(aesHead.totalCount), "復号化中..."); }
                    aes = new RijndaelManaged();
                    aes.Mode = CipherMode.CBC;
                    aes.BlockSize = 128;
                    aes.KeySize = 128;
                    aes.Padding = PaddingMode.ISO10126;

                    stream = new MemoryStream();
                    cStream = new CryptoStream(stream, aes.CreateDecryptor(key, iv), CryptoStreamMode.Write);
                    cStream.Write(ibuf, 0, ibuf.Length);
                    cStream.FlushFinalBlock();

                    // The size check is made on the plaintext, before a further copy of it is
                    // taken for toField.
                    int size = stream.ToArray().Length / 1024 / 1024;
                    MemoryFailPoint oMemoryFailPoint = new MemoryFailPoint(size==0?1:size);
                    oMemoryFailPoint.Dispose();
                    oMemoryFailPoint = null;

                    obuf = stream.ToArray();
                    rv = this.toField(ref obuf, localSigneture, globalSigneture);
                }
                catch (InsufficientMemoryException e)
                {
                    rv = eReturnValue.er_OutOfMemory;
                    this.dumpStr("tagAES.decrypt(): " + e.ToString());
                }
                catch (OutOfMemoryException e)
                {
                    rv = eReturnValue.er_OutOfMemory;
                    this.dumpStr("tagAES.decrypt(): " + e.ToString());
                }
                catch (Exception e){
                    rv = eReturnValue.er_Unknown;
                    this.dumpStr("tagAES.decrypt(): " + e.ToString());
                }
                finally{
                    if (cStream != null) { cStream.Close(); cStream.Dispose(); }
                    cStream = null;
                    if (stream != null) { stream.Close(); stream.Dispose(); }
                    stream = null;
                    obuf = null;
                    if (aes != null) aes.Clear();
                    aes = null;
                }
                this.dumpStr("tagAES.decrypt(): end");
                return rv;
            }
        }; // end of struct tagAES

        /// <summary>
        /// Has the same signature as tagAES.delProgress but is a separate delegate type, so
        /// aes_evtProgress forwards calls from one to the other.
        /// </summary>
        public delegate void delProgress(int totalCount, int currentCount, string fName);

        tagAES aes;
        /// <summary>
        /// er_Unknown is also the starting value, so the public methods return it when their input
        /// checks fail before any work starts.
        /// </summary>
        public enum eReturnValue{
            er_OK = 0,
            er_OutOfMemory = 1,
            er_Parameter = 2,
            er_DecryptedFileIsAlreadyExist = 3,
            er_DecryptedFolderIsAlreadyExist = 4,
            er_PasswordFailLocalSigneture = 5,
            er_PasswordFailGlobalSigneture = 6,
            er_InvalidPackFile = 7,
            er_Unknown = 99
        }

        private delProgress progressHandler;
        /// <summary>
        /// Synchronized add and remove lock on the instance, so subscribers can be changed from
        /// several threads without losing one another.
        /// </summary>
        public event delProgress evtProgress{[MethodImpl(MethodImplOptions.Synchronized)]add{progressHandler += value;}[MethodImpl(MethodImplOptions.Synchronized)]remove{progressHandler -= value;}}

        /// <summary>
        /// Both arrays are 16 bytes and are handed to tagAES as KEY and IV at the start of each
        /// operation. Nothing in this class writes to them after construction.
        /// </summary>
        private byte[] key = new byte[16];
        private byte[] iv = new byte[16];

        /// <summary>
        /// Subscribes the forwarding handler, so tagAES progress reaches the outer evtProgress.
        /// </summary>
        public ccaCryptNet()
        {
            this.aes = new tagAES();
            this.aes.evtProgress += new tagAES.delProgress(aes_evtProgress);
        }

        /// <summary>
        /// Dispose does not suppress finalization, so this runs it again even after an explicit
        /// call. It only unsubscribes and nulls fields, so the second run repeats the same
        /// assignments.
        /// </summary>
        ~ccaCryptNet()
        {
            this.Dispose();
        }

        /// <summary>
        /// Repeats the cleanup that the do* methods' finally blocks perform, so no key reference or
        /// file data is left in the struct.
        /// </summary>
        public void Dispose()
        {
            this.aes.evtProgress -= aes_evtProgress;

            this.aes.aesHead.totalCount = null;
            this.aes.aesHead.localSigneture = null;
            this.aes.aesHead.globalSigneture = null;

            this.aes.KEY = null;
            this.aes.IV = null;
            if (this.aes.aesItems != null)
            {
                for (int i = 0; i < this.aes.aesItems.Length; i++)
                {
                    this.aes.aesItems[i].data = null;
                    this.aes.aesItems[i].nowDateHeader = null;
                    this.aes.aesItems[i].nowDateFooter = null;
                    this.aes.aesItems[i].orgFileName = null;
                }
                Array.Resize<tagAES.tagItem>(ref this.aes.aesItems, 0);
            }
        }

        void aes_evtProgress(int totalCount, int currentCount, string fName)
        {
            if (progressHandler != null) progressHandler(totalCount, currentCount, fName);
        }

        /// <summary>
        /// Returns false without retrying when the file does not exist. On any read exception it
        /// waits 200 ms and tries again. If every attempt fails, obuf stays null and false is
        /// returned.
        /// </summary>
        private bool readBytesFromFile(string fname, out byte[] obuf)
        {
            bool rv = false;
            obuf = null;
            bool bRead = false;
            int iRetryCount = 0;
            // A file that still cannot be read after 25 tries, about five seconds, is given up.
            while (bRead == false && iRetryCount++ < 25)
            {
                try
                {
                    if (File.Exists(fname) == false)
                    {
                        this.aes.dumpStr("readBytesFromFile(): このファイルは存在しませんよ？[" + fname + "]");
                        return rv;
                    }
                    obuf = File.ReadAllBytes(fname);
                    bRead = true;
                    rv = true;
                }
                catch (Exception)
                {
                    System.Threading.Thread.Sleep(200);
                }
            }
            return rv;
        }

        /// <summary>
        /// Returns false, without writing, for a null or empty buffer or an empty name. A null name
        /// throws at the Length check.
        /// </summary>
        private bool writeBytesToFile(string fname, ref byte[] ibuf)
        {
            bool rv = false;
            if (ibuf == null) return rv;
            if (ibuf.Length == 0) return rv;
            if (fname.Length == 0) return rv;
            File.WriteAllBytes(fname, ibuf);
            rv = true;
            return rv;
        }

        /// <summary>
        /// inFiles holds the names stored in the pack, and inFilesFull holds the matching paths
        /// that are read; the two must have the same nonzero length, or er_Unknown is returned. A
        /// name ending in a backslash is stored as a directory entry with no data. The blob is
        /// written to the folder outFile, named with a timestamp plus a part of inFiles[0] and
        /// ".packed".
        /// </summary>
        public eReturnValue doEncryptFromFiles(string[] inFiles, string[] inFilesFull, string outFile, string localSigneture, string globalSigneture)
        {
            eReturnValue rv = eReturnValue.er_Unknown;
            byte[] inbuf = null;
            byte[] outbuf = null;
            try
            {
                if (inFiles == null) return rv;
                if (inFiles.Length == 0) return rv;
                if (inFilesFull == null) return rv;
                if (inFilesFull.Length == 0) return rv;
                if (inFiles.Length != inFilesFull.Length) return rv;

                this.aes.aesHead.totalCount = "0";
                this.aes.aesHead.localSigneture = localSigneture;
                this.aes.aesHead.globalSigneture = globalSigneture;
                this.aes.KEY = this.key;
                this.aes.IV = this.iv;
                Array.Resize<tagAES.tagItem>(ref this.aes.aesItems, 0);
                int iCount = 0;

                int i;
                for (i = 0; i < inFilesFull.Length; i++)
                {
                    // iCount is still the previous item's index at this point, so the progress
                    // count only matches i + 1 on the first pass.
                    if (progressHandler != null) { progressHandler(inFiles.Length, iCount + 1, "読み込み中..." + inFiles[i]); }

                    Array.Resize<tagAES.tagItem>(ref this.aes.aesItems, this.aes.aesItems.Length+1);

                    inbuf = new byte[0];

                    // A file whose read fails leaves inbuf null. toByte then rejects that item,
                    // the call returns er_Parameter, and nothing is written. An empty name in
                    // inFiles throws here and gives er_Unknown.
                    if (inFiles[i][inFiles[i].Length - 1] != '\\')
                        this.readBytesFromFile(inFilesFull[i], out inbuf);

                    iCount = this.aes.aesItems.Length - 1;

                    // Header and footer get the same 17-digit millisecond timestamp, which meets
                    // toField's all-digits rule.
                    this.aes.aesItems[iCount].nowDateHeader = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    this.aes.aesItems[iCount].nowDateFooter = this.aes.aesItems[iCount].nowDateHeader;
                    this.aes.aesItems[iCount].orgFileName = inFiles[i];
                    this.aes.aesItems[iCount].data = inbuf;
                    // Rewritten on every pass, so it always equals the current number of items.
                    this.aes.aesHead.totalCount = (iCount + 1).ToString();
                }

                rv = this.aes.encrypt(out outbuf);
                if (rv == eReturnValue.er_OK)
                {
                    // Only the first input name shapes the output name. "C:\x" contains ':' and
                    // gives "<stamp>_C.packed". "docs\a.txt" gives "<stamp>_docs.packed". "a.txt"
                    // gives "<stamp>_a.txt.packed".
                    string fname = outFile + @"\" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_";
                    if (inFiles[0].IndexOf(':') != -1)
                    {
                        File.WriteAllBytes(fname + inFiles[0][0] + ".packed", outbuf);
                        this.aes.dumpStr("doEncryptFromFiles():1[" + fname + inFiles[0][0] + ".packed] 書込み");
                    }
                    else if (inFiles[0].IndexOf('\\') != -1)
                    {
                        File.WriteAllBytes(fname + inFiles[0].Substring(0, inFiles[0].IndexOf('\\')) + ".packed", outbuf);
                        this.aes.dumpStr("doEncryptFromFiles():2[" + fname + inFiles[0].Substring(0, inFiles[0].IndexOf('\\')) + ".packed] 書込み");
                    }
                    else
                    {
                        File.WriteAllBytes(fname + inFiles[0] + ".packed", outbuf);
                        this.aes.dumpStr("doEncryptFromFiles():3[" + fname + inFiles[0] + ".packed] 書込み");
                    }
                }
            }
            catch (OutOfMemoryException e)
            {
                rv = eReturnValue.er_OutOfMemory;
                this.aes.dumpStr("ccaCryptNet.doEncryptFromFiles(): " + e.ToString());
            }
            catch (Exception e)
            {
                rv = eReturnValue.er_Unknown;
                this.aes.dumpStr("ccaCryptNet.doEncryptFromFiles(): " + e.ToString());
            }
            finally
            {
                inbuf = null;
                outbuf = null;

                // Clears the header, key references and items whatever the outcome, so the next
                // operation starts from an empty struct.
                this.aes.aesHead.totalCount = null;
                this.aes.aesHead.localSigneture = null;
                this.aes.aesHead.globalSigneture = null;
                this.aes.KEY = null;
                this.aes.IV = null;
                if (this.aes.aesItems != null)
                {
                    for (int i = 0; i < this.aes.aesItems.Length; i++)
                    {
                        this.aes.aesItems[i].data = null;
                        this.aes.aesItems[i].nowDateHeader = null;
                        this.aes.aesItems[i].nowDateFooter = null;
                        this.aes.aesItems[i].orgFileName = null;
                    }
                    Array.Resize<tagAES.tagItem>(ref this.aes.aesItems, 0);
                }
            }
            return rv;
        }

        /// <summary>
        /// Decrypts each input path that exists in turn and skips missing ones without a code. All
        /// items from all files go under one folder, outPath\&lt;stamp&gt;. The method returns the
        /// first non-OK code it meets, leaving files written before that on disk. The finally block
        /// clears the struct on every exit.
        /// </summary>
        public eReturnValue doDecryptFromFiles(string[] inFiles, string outPath, string localSigneture, string globalSigneture)
        {
            eReturnValue rv = eReturnValue.er_Unknown;
            byte[] inbuf = null;
            string fname = null;
            string orgPath = null;
            string orgFleName = null;
            bool b_mkDir = false;
            try
            {
                if (inFiles == null) return rv;
                if (inFiles.Length == 0) return rv;
                if (outPath == null) return rv;
                if (outPath.Length == 0) return rv;

                // The signature fields are emptied here, and toField sets them only once the
                // stored strings match localSigneture and globalSigneture.
                this.aes.aesHead.totalCount = "0";
                this.aes.aesHead.localSigneture = "";
                this.aes.aesHead.globalSigneture = "";
                this.aes.KEY = this.key;
                this.aes.IV = this.iv;
                Array.Resize<tagAES.tagItem>(ref this.aes.aesItems, 0);

                // Computed once, so every input file unpacks into the same folder.
                string cpDir = outPath + @"\" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
                int i;
                for (i = 0; i < inFiles.Length; i++)
                {
                    if (File.Exists(inFiles[i]) == true)
                    {
                        this.readBytesFromFile(inFiles[i], out inbuf);
                        rv = this.aes.decrypt(ref inbuf, localSigneture, globalSigneture);
                        // Returning from inside the try still runs the finally cleanup.
                        if (rv != eReturnValue.er_OK) return rv;

                        if (Directory.Exists(cpDir) == false) Directory.CreateDirectory(cpDir);
                        int cloop;
                        for (cloop = 0; cloop < this.aes.aesItems.Length; cloop++)
                        {
                            fname = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                            if (progressHandler != null) { progressHandler(this.aes.aesItems.Length, cloop + 1, "書込み中..." + this.aes.aesItems[cloop].orgFileName); }
                            b_mkDir = false;
                            // A trailing backslash marks a directory entry: its folder is created
                            // but no file is written.
                            if (this.aes.aesItems[cloop].orgFileName[this.aes.aesItems[cloop].orgFileName.Length-1] == '\\') b_mkDir = true;
                            // "docs\a.txt" splits into "docs" and "a.txt", and "a.txt" gives an
                            // empty directory. "docs\" gives "docs" and an empty file name.
                            orgPath = Path.GetDirectoryName(this.aes.aesItems[cloop].orgFileName);
                            orgFleName = Path.GetFileName(this.aes.aesItems[cloop].orgFileName);

                            if (orgPath != "")
                            {
                                orgFleName = cpDir + @"\" + orgPath + @"\" + orgFleName;
                                orgPath = cpDir + @"\" + orgPath;
                                // Rejects names that resolve outside cpDir, such as "..\..\x",
                                // with er_InvalidPackFile. The appended separator stops a sibling
                                // such as "C:\out\1234\f" from passing as inside "C:\out\123".
                                if (Path.GetFullPath(orgFleName).StartsWith(Path.GetFullPath(cpDir) + Path.DirectorySeparatorChar, StringComparison.Ordinal) == false)
                                {
                                    return eReturnValue.er_InvalidPackFile;
                                }
                                // The existing-folder check applies only to the first item of each
                                // file. A later pack file whose first item lands in a folder made
                                // by an earlier file therefore stops here.
                                if (Directory.Exists(orgPath) == true && cloop == 0)
                                {
                                    return eReturnValue.er_DecryptedFolderIsAlreadyExist;
                                }
                                // Creating a folder that already exists does nothing, so later
                                // items in the same folder reuse it.
                                Directory.CreateDirectory(orgPath);
                            }
                            else
                            {
                                // Items without a folder get a fresh timestamp prefix, for example
                                // "<stamp>\<stamp2>_a.txt".
                                orgFleName = cpDir + @"\" + fname + "_" + orgFleName;
                            }
                            // An existing target file stops the whole run rather than being
                            // overwritten.
                            if (File.Exists(orgFleName) == true)
                            {
                                return eReturnValue.er_DecryptedFileIsAlreadyExist;
                            }
                            if(b_mkDir == false) File.WriteAllBytes(orgFleName, this.aes.aesItems[cloop].data);
                        }
                    }
                }

                // Also reached when no input file exists. In that case nothing is created and
                // er_OK is returned.
                rv = eReturnValue.er_OK;
            }
            catch (Exception e)
            {
                // Every exception, including file system errors, becomes er_Unknown.
                rv = eReturnValue.er_Unknown;
                this.aes.dumpStr("ccaCryptNet.doDecryptFromFiles(): " + e.ToString());
            }
            finally
            {
                inbuf = null;

                this.aes.aesHead.totalCount = null;
                this.aes.aesHead.localSigneture = null;
                this.aes.aesHead.globalSigneture = null;
                this.aes.KEY = null;
                this.aes.IV = null;
                if (this.aes.aesItems != null)
                {
                    for (int i = 0; i < this.aes.aesItems.Length; i++)
                    {
                        this.aes.aesItems[i].data = null;
                        this.aes.aesItems[i].nowDateHeader = null;
                        this.aes.aesItems[i].nowDateFooter = null;
                        this.aes.aesItems[i].orgFileName = null;
                    }
                    Array.Resize<tagAES.tagItem>(ref this.aes.aesItems, 0);
                }
            }
            return rv;
        }
    }
}
