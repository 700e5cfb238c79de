/*
 * Accumulates one named stream's bytes in a chain of sectors belonging to its OleDocument. The
 * constructor claims the first sector right away. Write fills the current last sector, then
 * extends the chain through GetFreeSector one sector at a time, so Length and the chain grow
 * together. Close pads the stream with zeros up to 4096 bytes, the short-stream cutoff written in
 * the document header, and must run before the directory is written, because the directory reads
 * FirstSector and Length.
 */
using System;

namespace JalveVex.Olap.Export.Excel {
    internal class OleStream {
        internal int FirstSector {
            get { return firstSector; }
        }

        private int firstSector = 0;
        private int lastSector = 0;
        private int countSector = 0;
        private string name = "";
        private int length = 0;
        private OleDocument document = null;


        internal OleStream(OleDocument document, string name) {
            this.name = name;
            this.document = document;
            // GetFreeSector(-1) starts a new chain whose FAT entry is the end-of-chain mark, not
            // linked to any other sector.
            firstSector = this.Document.GetFreeSector(-1);
            lastSector = firstSector;
            countSector = 1;
            length = 0;
        }

        public void Write(byte[] buff, int startIndex, int size) {
            int index = startIndex;
            // The free room left in the last sector, capped at size: with length 700 and two
            // sectors this is 324 bytes, written at offset 188.
            int residual = Math.Min(countSector*OleDocument.BytePerSector - length, size);
            int countWrite;
            if (residual > 0) {
                countWrite = this.Document.WriteSector(lastSector, length%OleDocument.BytePerSector, buff, index,
                                                       residual);
                index += countWrite;
                length += countWrite;
            }
            int tail = size - (index - startIndex);
            if (tail > 0) {
                int countCommon = Utilites.Quotient(tail, OleDocument.BytePerSector);
                for (int i = 0; i < countCommon; i++) {
                    int countAdd = (tail > OleDocument.BytePerSector) ? OleDocument.BytePerSector : tail;
                    // Passing the current tail links it to the new sector; GetFreeSector throws if
                    // lastSector no longer holds the end-of-chain mark.
                    lastSector = this.Document.GetFreeSector(lastSector);
                    countSector++;
                    int countWr = this.Document.WriteSector(lastSector, 0, buff, index, countAdd);
                    tail -= countWr;
                    index += countWr;
                    length += countWr;
                }
            }
        }

        public string Name {
            get { return name; }
        }

        public int Length {
            get { return length; }
        }

        public OleDocument Document {
            get { return document; }
        }

        public void Close() {
            int deficit = 4096 - Length;
            if (deficit > 0) {
                byte[] buff = new byte[deficit];
                this.Write(buff, 0, buff.Length);
            }
        }
    }
}
