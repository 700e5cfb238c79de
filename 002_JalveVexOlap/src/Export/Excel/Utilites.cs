using System.IO;

namespace JalveVex.Olap.Export.Excel {
    internal class Utilites {
        /// <summary>
        /// Holds static helpers only.
        /// </summary>
        private Utilites() {}

        public static void Fill(BinaryWriter writer, byte fill, int count) {
            for (int i = 0; i < count; i++) {
                writer.Write(fill);
            }
        }

        public static void Fill(BinaryWriter writer, int fill, int count) {
            for (int i = 0; i < count; i++) {
                writer.Write(fill);
            }
        }

        /// <summary>
        ///     Gets the residual value to the deputy.
        /// </summary>
        public static int Deficit(int value, int mod) {
            // Returns the bytes still needed to reach the next multiple of mod, or 0 when value
            // already is one. Example: Deficit(100, 512) is 412.
            return (mod - (value%mod))%mod;
        }

        /// <summary>
        ///     Particular and is remains value on mod.
        /// </summary>
        /// <param name="value">Devisible.</param>
        /// <param name="mod">Divider.</param>
        /// <returns>Round up of partial.</returns>
        public static int Quotient(int value, int mod) {
            // Ceiling division. Example: Quotient(300, 128) is 3, and Quotient(256, 128) is 2.
            return value/mod + ((value%mod == 0) ? 0 : 1);
        }
    }
}
