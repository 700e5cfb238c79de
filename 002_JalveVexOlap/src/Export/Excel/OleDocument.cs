using System;
using System.Collections;
using System.IO;

namespace JalveVex.Olap.Export.Excel {
    /// <summary>
    ///     Represents the components OLE document.
    /// </summary>
    /// <remarks>Only one recording in the stream is possible. 
    /// After performing of the Flush method the OLE document becomes intact. To work anew with the document one should
    /// create a new copy of the OleDocument class.
    /// OLE spetsifickaciyu sees at http : //sources.redhat.com/cygwin/ole/ole.pdf </remarks>
    internal class OleDocument {
        /// <summary>
        /// Special FAT entry values. Every other FAT entry is the number of the next sector in its
        /// chain. GetFreeSector appends EndOfChainSector, and WriteFAT appends FatSector and
        /// DifSector entries.
        /// </summary>
        private struct FatBlockMark {
            public const int EndOfChainSector = -2;
            public const int FreeSector = -1;
            public const int FatSector = -3;
            public const int DifSector = -4;
        }
        #region StreamNameComparer

        /// <summary>
        /// Orders directory entries by name length first and, for equal lengths, by String.Compare.
        /// Compound-file directory names are compared in that same order. Both arguments must be
        /// OleStream instances.
        /// </summary>
        private class StreamNameComparer : IComparer {
            #region IComparer Members

            public int Compare(object x, object y) {
                int res = 0;
                string xN = (x as OleStream).Name;
                string yN = (y as OleStream).Name;
                res = xN.Length - yN.Length;
                if (res == 0) {
                    res = String.Compare(xN, yN);
                }
                return res;
            }

            #endregion
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets application name assigned to document. 
        /// </summary>
        public string Application {
            get { return application; }
            set { application = value; }
        }

        /// <summary>
        ///     Gets or sets creation date. 
        /// </summary>
        public DateTime CreationDate {
            get { return creationDate; }
            set { creationDate = value; }
        }

        /// <summary>
        ///     Gets or sets title of the document. 
        /// </summary>
        public string Title {
            get { return title; }
            set { title = value; }
        }

        #endregion

        /// <summary>
        /// Sector n starts at file offset (n + 1) * 512, because the header fills the first 512
        /// bytes and is written as sector -1. Example: sector 0 is at 512 and sector 3 at 2048. One
        /// FAT sector holds 128 four-byte entries.
        /// </summary>
        public const int BytePerSector = 512;

        /// <summary>
        ///     Recives designer of a sector where connection is lost, it correctly extends chain in Fat table. In FAT is added element with value FToChain.
        /// </summary>
        /// <param name="endSector">List’s tail of chain.</param>
        /// <returns>Free sector number.</returns>
        internal int GetFreeSector(int endSector) {
            // Sectors are numbered by their FAT index, so a new sector always follows the last one
            // allocated, and its entry starts as end of chain. Pass -1 to start a new chain.
            // Otherwise endSector must be the current end of its chain, or the method throws.
            // Example: with FAT [-2], GetFreeSector(0) leaves FAT [1, -2] and returns 1.
            FAT.Add(FatBlockMark.EndOfChainSector);
            int nextSector = FAT.Count - 1;
            if (endSector >= 0) {
                if ((int) FAT[endSector] == -2)
                    FAT[endSector] = nextSector;
                else
                    throw new Exception("Bad chain in FAT");
            }
            return nextSector;
        }


        /// <summary>
        ///     Resort of the record of a sector. Records data in a stream
        /// </summary>
        /// <param name="sectorNumber">номер запысываемого сектора.</param>
        /// <param name="offset">Shift in the resort of a sector.</param>
        /// <param name="buff">Bufer with written in data.</param>
        /// <param name="index">Shift on buff from where to write the data.</param>
        /// <param name="size">Number of bytes writable to.</param>
        /// <returns>Sets of recorded bytes, sets auto-added up to 512 bytes.</returns>
        internal int WriteSector(int sectorNumber, int offset, byte[] buff, int index, int size) {
            // size is clamped to the bytes left in buff. The return value is the clamped count and
            // does not include the padding.
            if (size > buff.Length - index)
                size = buff.Length - index;
            if (0 != size) {
                // The writer is left undisposed because disposing it would close resultStream.
                var bw = new BinaryWriter(resultStream);
                bw.Seek((sectorNumber + 1)*BytePerSector + offset, SeekOrigin.Begin);
                bw.Write(buff, index, size);
                //auto-complete sector up to size 512
                int deficit = Utilites.Deficit(size, OleDocument.BytePerSector);
                if (deficit > 0) {
                    var buffTail = new byte[deficit];
                    bw.Write(buffTail, 0, buffTail.Length);
                }
            }
            return size;
        }

        /// <summary>
        ///     Recording data in a sequan in sectors.
        /// </summary>
        /// <param name="startSector">The number of the first sector from a list.</param>
        /// <param name="buff">Recording data.</param>
        internal void WriteSequanceSector(int startSector, byte[] buff) {
            // Writes buff into consecutive sectors from startSector without touching FAT, so the
            // caller must already have reserved that contiguous run. The final call writes the
            // partial last sector. When buff.Length is a multiple of 512, that call writes
            // nothing.
            for (int i = 0; i < buff.Length/OleDocument.BytePerSector; i++) {
                WriteSector(startSector++, 0, buff, i*OleDocument.BytePerSector, BytePerSector);
            }
            WriteSector(startSector++, 0, buff, buff.Length/OleDocument.BytePerSector*OleDocument.BytePerSector,
                        buff.Length%OleDocument.BytePerSector);
        }

        /// <summary>
        ///     Recording data in a head of the stream.
        /// </summary>
        /// <param name="offset">Number of bytes from a stream file beginning. </param>
        /// <param name="value">Recording value.</param>
        private void WriteIntoHeader(int offset, int value) {
            // Writes a little-endian four-byte int at an absolute file offset. It is used to fill
            // header fields once their values are known.
            var bw = new BinaryWriter(resultStream);
            bw.Seek(offset, SeekOrigin.Begin);
            bw.Write(value);
        }

        /// <summary>
        ///     Recording of the head of document.
        /// </summary>
        private void WriteHeader() {
            // Header fields by offset: 0x2C and 0x30 start as -1 and are later overwritten by
            // WriteFAT (the FAT sector count) and WritePSS (the first directory sector). The 109
            // ints from 0x4C list FAT sectors and are filled in by WriteFAT. The header comes to
            // exactly 512 bytes.
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            bw.Write(new byte[] {0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1}, 0, 8);
            Utilites.Fill(bw, (byte) 0x00, 16);
            bw.Write((short) 0x3E); //a revision of file format 
            bw.Write((short) 3); //There is a version of the file format 
            bw.Write((short) -2); //A byte order.
            bw.Write((short) Math.Log(OleDocument.BytePerSector, 2)); // Size sectors.
            bw.Write((short) 6); // Size of short sectors (64 - bytes).
            bw.Write((short) 0); //Not used.
            bw.Write(0); //Not used.
            bw.Write(0); // The declared number of the sectors intended for FAT.
            bw.Write(-1); // The declared number of the sector in which the table PSS begins.
            bw.Write(-1); //Not used.
            bw.Write(0);
            bw.Write(4096); // Streams shorter than this would be short streams.
            bw.Write(-2); // The declared sector of the beginning of FAT of short sectors .
            bw.Write(0); // Sector of the beginning of the table of the short sectors.
            // This writes offsets 0x44 and 0x48. WriteFAT overwrites both, but only when DIF
            // sectors are needed.
            bw.Write(-1); // The declared sector of the beginning of the second table FAT.
            bw.Write(0); // Number of sectors intended for the second table FAT.
            Utilites.Fill(bw, -1, 109);
            // Sector -1 maps to file offset 0.
            WriteSector(-1, 0, ms.GetBuffer(), 0, BytePerSector);
        }

        /// <summary>
        /// Writes streams[firstIndex..lastIndex] as a balanced binary tree in preorder: the middle
        /// element first, then its left half, then its right half. Records are numbered in write
        /// order, so the left child is the next record and the right child follows the whole left
        /// subtree. Example: sorted A, B, C with countNode 1 gives B=1 (left 2, right 3), A=2, C=3.
        /// </summary>
        private void WriteTree(int firstIndex, int lastIndex, BinaryWriter bw) {
            if (firstIndex <= lastIndex) {
                int cur = (firstIndex + lastIndex)/2;
                var os = streams[cur] as OleStream;
                // sR is reused, so TypeObject and SidChild keep the values set in WritePSS.
                sR.Name = os.Name;
                sR.FirstSector = os.FirstSector;
                sR.Length = os.Length;
                sR.SidLeft = (cur - firstIndex == 0) ? -1 : countNode + 1;
                sR.SidRight = (lastIndex - cur == 0) ? -1 : countNode + (cur - firstIndex) + 1;
                countNode++;
                sR.Write(bw);
                WriteTree(firstIndex, cur - 1, bw);
                WriteTree(cur + 1, lastIndex, bw);
            }
        }

        /// <summary>
        ///     Recording PSS
        /// </summary>
        private void WritePSS() {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            //root record
            sR = new StorageRecord();
            sR.Name = "Root Entry";
            sR.TypeObject = Storage.Root;
            sR.SidLeft = -1;
            sR.SidRight = -1;
            // SID 1 is the first stream record, which WriteTree writes as the middle stream and
            // therefore as the root of the sibling tree.
            sR.SidChild = streams.Count == 0 ? -1 : 0x1;
            sR.FirstSector = -1;
            sR.Length = 0;
            sR.Write(bw);
            // Sorting must come before WriteTree, which splits the sorted list at its middle.
            streams.Sort(new StreamNameComparer());
            sR.TypeObject = Storage.Stream;
            sR.SidChild = -1;
            //streams records
            countNode = 0x1;
            WriteTree(0, streams.Count - 1, bw);
            //add FTP chain
            byte[] buffFAT = ms.GetBuffer();
            // The directory gets its own chain, allocated after every stream sector.
            int beginSectorFAT = GetFreeSector(-1);
            int curSectorFAT = beginSectorFAT;
            int countSectorFAT =
                buffFAT.Length/OleDocument.BytePerSector +
                ((buffFAT.Length%OleDocument.BytePerSector == 0) ? 0 : 1);
            for (int i = 0; i < countSectorFAT; i++) {
                WriteSector(curSectorFAT, 0, buffFAT, OleDocument.BytePerSector*i, OleDocument.BytePerSector);
                // Linking only when another sector follows leaves the last directory sector marked
                // as end of chain.
                if (i < countSectorFAT - 1) {
                    curSectorFAT = GetFreeSector(curSectorFAT);
                }
            }
            //record in the header of the location of the table PCC
            WriteIntoHeader(0x30, beginSectorFAT);
        }

        /// <summary>
        ///     Recording tables FAT. Since the maximum size of file rasdelyaesh with a sectors
        ///     equal 512 bytes, that is a maximal size of a file 2 gygabyte within limits of section
        ///     record only the first table of sizes is realized, the second table is empty.
        /// </summary>
        private void WriteFAT() {
            //an indispensable location FAT in file
            int fullFATSize = FAT.Count;
            // This must run after every other allocation, because the FAT it writes describes all
            // sectors, its own included. The FAT also needs one entry for each of its own sectors,
            // at 128 entries per sector. Example: 300 entries need 3 more, and 303 entries fit in
            // 3 sectors.
            fullFATSize += Utilites.Quotient(fullFATSize, 128); //add countSectorFat

            int marginFATSize = Utilites.Quotient(fullFATSize, 128);
            int countDblFAT = 0;
            // The header lists only 109 FAT sectors. Beyond that, each DIF sector lists 127 more,
            // plus the number of the next DIF sector.
            if (marginFATSize > 109) {
                countDblFAT = Utilites.Quotient(marginFATSize - 109, 127);
                marginFATSize++;
                countDblFAT = Utilites.Quotient(marginFATSize - 109, 127);
            }
            //add FTP chains
            int beginFAT = FAT.Count;
            // FAT sectors come right after all other sectors, so their numbers run from beginFAT.
            for (int i = 0; i < marginFATSize; i++) {
                FAT.Add(FatBlockMark.FatSector);
            }
            //alert in the header about location of the beginning of FAT and its quantity
            int beginDblFAT = FAT.Count;
            // The header's list at 0x4C takes at most 109 FAT sector numbers.
            for (int i = 0; i < Math.Min(109, marginFATSize); i++) {
                WriteIntoHeader(0x4C + i*4, beginFAT + i);
            }
            // 0x2C holds the FAT sector count.
            WriteIntoHeader(0x2C, marginFATSize);
            //add chains in FAT and record in the header the location of list and its amount
            if (countDblFAT > 0) {
                for (int i = 0; i < countDblFAT; i++) {
                    FAT.Add(FatBlockMark.DifSector);
                }
                // 0x44 holds the first DIF sector and 0x48 the DIF sector count. DIF sectors
                // follow the FAT sectors.
                WriteIntoHeader(0x44, beginDblFAT);
                WriteIntoHeader(0x48, countDblFAT);
            }
            //record FAT
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            // FAT is complete at this point, including its own entries and the DIF entries, so it
            // is written in one contiguous run from beginFAT.
            for (int i = 0; i < FAT.Count; i++) {
                bw.Write((int) FAT[i]);
            }
            // The rest of the last FAT sector holds free entries.
            Utilites.Fill(bw, -1, Utilites.Deficit(FAT.Count, 128));
            WriteSequanceSector(beginFAT, ms.ToArray());
            //record double FAT
            if (countDblFAT > 0) {
                ms = new MemoryStream();
                bw = new BinaryWriter(ms);
                // The first 109 FAT sectors are already listed in the header, so the DIF sectors
                // list only the rest.
                int curBeginFAT = beginFAT + 109;
                int residualMarginFATSize = marginFATSize - 109;
                for (int i = 0; i < residualMarginFATSize/127; i++) {
                    for (int j = 0; j < 127; j++) {
                        bw.Write(curBeginFAT++);
                    }
                    // The last int of each full DIF sector is the number of the next DIF sector.
                    bw.Write(beginDblFAT + i + 1);
                }
                for (int i = 0; i < (residualMarginFATSize%127); i++) {
                    bw.Write(curBeginFAT++);
                }
                bw.Write(-1);
                int defDbl = Utilites.Deficit(residualMarginFATSize, 127);
                for (int i = 0; i < defDbl; i++) {
                    bw.Write(-1);
                }
                WriteSequanceSector(beginDblFAT, ms.ToArray());
            }
        }

        private string application = "";
        private DateTime creationDate = DateTime.Today;
        private string title = "";
        private Stream resultStream = null;
        private ArrayList streams = new ArrayList();
        private ArrayList FAT = new ArrayList();
        private int countNode = 0;
        private StorageRecord sR = null;

        /// <summary>
        ///     Initializes a new instance of the Document class.
        /// </summary>
        public OleDocument(Stream stream) {
            // The stream must be seekable, since sectors and header fields are written at absolute
            // offsets. This class never closes it.
            resultStream = stream;
        }


        /// <summary>
        ///     Creates a new stream for definite name.
        /// </summary>
        /// <returns>The object created.</returns>
        public OleStream CreateStream(string name) {
            if (name == null)
                throw new ArgumentException(string.Format(Localization.Language.CurrentLanguage.GetString("CommonStrings", "InvalidArgumentException", "{0} argument value can not be \"{1}\""), "name", "null"));
            if (name.Length == 0)
                throw new ArgumentException(string.Format(Localization.Language.CurrentLanguage.GetString("CommonStrings", "InvalidArgumentException", "{0} argument value can not be \"{1}\""), "name", name));
            // If a stream with the same name already exists, it is returned instead of a duplicate
            // being created.
            OleStream stream = null;
            for (int i = 0; i < streams.Count; i++) {
                if ((streams[i] as OleStream).Name == name) {
                    stream = streams[i] as OleStream;
                    break;
                }
            }
            if (stream == null) {
                // Creating a stream allocates its first sector at once, so sectors are numbered in
                // the order streams are created and written.
                stream = new OleStream(this, name);
                streams.Add(stream);
            }
            return stream;
        }

        /// <summary>
        ///     Records all modifications OLE of document into the flow.
        /// </summary>
        public void Flush() {
            // The order matters. Close pads the streams and allocates more sectors, and WritePSS
            // allocates the directory. WriteFAT must come last because it describes every
            // allocated sector. A second Flush would append another directory and FAT.
            foreach (OleStream os in streams) {
                os.Close();
            }
            WriteHeader();
            WritePSS();
            WriteFAT();
        }
    }
}
