using System;
using System.Security.Cryptography;
namespace Torbetra.Web
{
    /// <summary>
    /// 随机数生成
    /// </summary>
    internal static class TrueRandom
    {
        static RNGCryptoServiceProvider rand = new RNGCryptoServiceProvider();
        /// <summary>
        /// Return a true random integer
        /// </summary>
        /// <returns>Random integer</returns>
        public static int Next()
        {
            byte[] randb = new byte[4];
            rand.GetBytes(randb);
            int value = BitConverter.ToInt32(randb, 0);
            if (value < 0)
            {
                value = -value;
            }
            return value;
        }
        /// <summary>
        /// Return a true random integer within a set interval
        /// </summary>
        /// <param name="max">Integer containing the biggest number that could be randomly chosen</param>
        /// <returns>Random integer</returns>
        public static int Next(int max)
        {
            byte[] randb = new byte[4];
            rand.GetBytes(randb);
            int value = BitConverter.ToInt32(randb, 0);
            value = value % (max + 1);
            if (value < 0)
            {
                value = -value;
            }
            return value;
        }
        public static int Next(int min, int max)
        {
            int value = Next(max - min) + min;
            return value;
        }
    }
}
