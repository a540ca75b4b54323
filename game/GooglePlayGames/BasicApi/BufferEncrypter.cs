/*
 * Callback that encrypts or decrypts a byte buffer, depending on the flag.
 */
using System.Security.Cryptography;

namespace GooglePlayGames.BasicApi
{
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
