// Stands in for the encryption providers of the key-value cache Akavache (IEncryptionProvider,
// IPasswordProtectedEncryptionProvider, PasswordProtectedEncryptionProvider). Blocks are encrypted
// with AES-256 in CBC mode under a key derived from the password (PBKDF2 with HMAC-SHA1, random salt per block);
// an encrypted block is salt (16 bytes), IV (16 bytes), then the cipher text.
using System;
using System.IO;
using System.Reactive.Linq;
using System.Security.Cryptography;

namespace Akavache
{
    public interface IEncryptionProvider
    {
        IObservable<byte[]> EncryptBlock(byte[] block);

        IObservable<byte[]> DecryptBlock(byte[] block);
    }

    public interface IPasswordProtectedEncryptionProvider : IEncryptionProvider
    {
        void SetPassword(string password);
    }

    public class PasswordProtectedEncryptionProvider : IPasswordProtectedEncryptionProvider
    {
        private const int SaltSize = 16;
        private const int Iterations = 10000;
        private string _password;

        public void SetPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("A password is needed.", nameof(password));
            }

            _password = password;
        }

        public IObservable<byte[]> EncryptBlock(byte[] block)
        {
            try
            {
                var salt = new byte[SaltSize];
                using (var random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(salt);
                }

                using (var aes = CreateAes(salt))
                {
                    aes.GenerateIV();
                    using (var output = new MemoryStream())
                    {
                        output.Write(salt, 0, salt.Length);
                        output.Write(aes.IV, 0, aes.IV.Length);
                        using (var encryptor = aes.CreateEncryptor())
                        {
                            var cipher = encryptor.TransformFinalBlock(block, 0, block.Length);
                            output.Write(cipher, 0, cipher.Length);
                        }

                        return Observable.Return(output.ToArray());
                    }
                }
            }
            catch (Exception e)
            {
                return Observable.Throw<byte[]>(e);
            }
        }

        public IObservable<byte[]> DecryptBlock(byte[] block)
        {
            try
            {
                var salt = new byte[SaltSize];
                Array.Copy(block, 0, salt, 0, SaltSize);
                using (var aes = CreateAes(salt))
                {
                    var iv = new byte[aes.BlockSize / 8];
                    Array.Copy(block, SaltSize, iv, 0, iv.Length);
                    aes.IV = iv;
                    var start = SaltSize + iv.Length;
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        return Observable.Return(decryptor.TransformFinalBlock(block, start, block.Length - start));
                    }
                }
            }
            catch (Exception e)
            {
                return Observable.Throw<byte[]>(e);
            }
        }

        private Aes CreateAes(byte[] salt)
        {
            if (_password == null)
            {
                throw new InvalidOperationException("SetPassword must be called first.");
            }

            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var derive = new Rfc2898DeriveBytes(_password, salt, Iterations))
            {
                aes.Key = derive.GetBytes(32);
            }

            return aes;
        }
    }
}
