/* Stand-in for ccaCrypt.dll, the maker's native crypto library, on a host without it:
   AES-128-CBC through OpenSSL's libcrypto. An encrypted buffer is the input's length
   (4 bytes, little-endian) followed by the ciphertext of the input.
   ccaCryptIF calls these exports through calli stubs that hand over the managed byte[]
   references themselves, so their bytes are reached through Mono's mono_array_addr_with_size. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <openssl/evp.h>

extern char *mono_array_addr_with_size(void *array, int size, uintptr_t idx);
#define BYTES(array) ((unsigned char *)mono_array_addr_with_size((array), 1, 0))

static unsigned char key[16];
static const unsigned char iv[16];

/* Runs the cipher over in; returns the bytes written to out, or -1. */
static int cipher(int encrypt, const unsigned char *in, int inSize, unsigned char *out)
{
    int len = 0, last = 0, ok;
    EVP_CIPHER_CTX *ctx = EVP_CIPHER_CTX_new();
    if (ctx == NULL) return -1;
    ok = EVP_CipherInit_ex(ctx, EVP_aes_128_cbc(), NULL, key, iv, encrypt) == 1
        && EVP_CipherUpdate(ctx, out, &len, in, inSize) == 1
        && EVP_CipherFinal_ex(ctx, out + len, &last) == 1;
    EVP_CIPHER_CTX_free(ctx);
    return ok ? len + last : -1;
}

void setKey(void *keyData)
{
    memcpy(key, BYTES(keyData), sizeof key);
}

int getEncryptionBufferSize(int inSize)
{
    return 4 + (inSize / 16 + 1) * 16;
}

int getDecryptionBufferSize(void *inData, int inSize)
{
    int32_t length;
    if (inSize < 4) return 0;
    memcpy(&length, BYTES(inData), 4);
    return length;
}

int getEncryption(void *inData, int inSize, void *outData)
{
    int32_t length = inSize;
    unsigned char *out = BYTES(outData);
    int written = cipher(1, BYTES(inData), inSize, out + 4);
    if (written < 0) return -1;
    memcpy(out, &length, 4);
    return 4 + written;
}

int getDecryption(void *inData, int inSize, void *outData)
{
    int length = getDecryptionBufferSize(inData, inSize);
    unsigned char *plain = inSize < 4 ? NULL : malloc(inSize);
    if (plain == NULL) return -1;
    if (cipher(0, BYTES(inData) + 4, inSize - 4, plain) == length) memcpy(BYTES(outData), plain, length);
    else length = -1;
    free(plain);
    return length;
}
