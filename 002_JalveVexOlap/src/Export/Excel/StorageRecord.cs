/*
 * Holds the fields of one directory entry and serialises them in a fixed layout: the name as
 * 16-bit characters zero-padded to 64 bytes, the name's byte length with terminator, the type, the
 * left, right and child ids, the first sector and the length, with the remaining fields written as
 * zeros. OleDocument reuses one instance for every entry and changes its fields between Write
 * calls.
 */
using System.IO;

namespace JalveVex.Olap.Export.Excel {
    internal class StorageRecord {
        #region Properties

        public string Name {
            get { return name; }
            set { name = value; }
        }

        public Storage TypeObject {
            get { return typeObject; }
            set { typeObject = value; }
        }

        public int SidLeft {
            get { return sidLeft; }
            set { sidLeft = value; }
        }

        public int SidRight {
            get { return sidRight; }
            set { sidRight = value; }
        }

        public int SidChild {
            get { return sidChild; }
            set { sidChild = value; }
        }

        public int FirstSector {
            get { return firstSector; }
            set { firstSector = value; }
        }

        public int Length {
            get { return length; }
            set { length = value; }
        }

        #endregion

        #region Methods

        public void Write(BinaryWriter bw) {
            for (int i = 0; i < Name.ToCharArray().Length; i++) {
                bw.Write((ushort) Name.ToCharArray()[i]);
            }
            // For a name of up to 32 characters the fields add up to 128 bytes; "Root Entry" takes
            // 20 bytes and is padded with 44 zeros.
            Utilites.Fill(bw, (byte) 0, 64 - Name.Length*2);
            // The length counts a two-byte terminator, so "Root Entry" gives 22.
            bw.Write((short) ((Name.Length + 1)*2));
            bw.Write((byte) TypeObject);
            bw.Write((byte) 1);
            bw.Write(SidLeft);
            bw.Write(SidRight);
            bw.Write(SidChild);
            Utilites.Fill(bw, (byte) 0, 16);
            bw.Write(0);
            Utilites.Fill(bw, (byte) 0, 16);
            bw.Write(FirstSector);
            bw.Write(Length);
            bw.Write(0);
        }

        #endregion

        private string name;
        private Storage typeObject = Storage.Stream;
        /// <summary>
        /// -1 means no sibling or child, the same value WriteTree uses for an empty subtree.
        /// </summary>
        private int sidLeft = -1;
        private int sidRight = -1;
        private int sidChild = -1;
        private int firstSector = -2;
        private int length = 0;
    }
}
