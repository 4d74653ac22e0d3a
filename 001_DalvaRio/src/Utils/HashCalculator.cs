/*
 * Computes 16-byte MD5 digests, either over a byte array wrapped in a memory stream or over a
 * caller's stream, which is read from its current position to the end and not disposed here.
 */
using System.IO;
using System.Security.Cryptography;

namespace DalvaRio.Utils
{
    public class HashCalculator
   {
       public byte[] CalcularHash(byte[] arquivo)
       {
           using (var md5 = MD5.Create())
           {
               using (MemoryStream stream = new MemoryStream(arquivo))
               {
                   return md5.ComputeHash(stream);
               }
           }
       } public byte[] CalcularHash(Stream arquivo)
       {
           using (var md5 = MD5.Create())
           {
               return md5.ComputeHash(arquivo);
           }
       }
   }
}
