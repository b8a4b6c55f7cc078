using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Qualalio.BaseClient.Helper
{
    class Checksum
    {
        public static string ComputeFileMd5Sum(string filename)
        {

            StringBuilder sb = new StringBuilder();
            FileStream stream = new FileStream(filename, FileMode.Open);
            MD5 md5 = new MD5CryptoServiceProvider() ;

            byte[] retVal = md5.ComputeHash(stream);
            stream.Close();

            foreach (Byte i in retVal)
                sb.Append(i.ToString("x2"));
            return sb.ToString();
        }
        public static string ComputeStringMd5Sum(string source_string)
        {

            StringBuilder sb = new StringBuilder();

            MD5 md5 = new MD5CryptoServiceProvider();
            UTF8Encoding textConverter = new UTF8Encoding();
            byte[] source_bytes = textConverter.GetBytes(source_string);
            byte[] retVal = md5.ComputeHash(source_bytes);

            foreach (Byte i in retVal)
                sb.Append(i.ToString("x2"));
            return sb.ToString();
        }

        public static string ComputeStringSha1Sum(string source_string)
        {

            StringBuilder sb = new StringBuilder();

            SHA1 sha1 = new SHA1CryptoServiceProvider();
            UTF8Encoding textConverter = new UTF8Encoding();
            byte[] source_bytes = textConverter.GetBytes(source_string);
            byte[] retVal = sha1.ComputeHash(source_bytes);

            foreach (Byte i in retVal)
                sb.Append(i.ToString("x2"));
            return sb.ToString();
        }

    }
}
