/*
 * Draws a coupon code in one barcode symbology, one manager per BarcodeType. GetBarcode encodes
 * the code with ZXing and returns it as a PNG image asset (black modules on white, SCALE pixels a
 * module, 1D codes BAR_HEIGHT pixels tall); a code the symbology cannot hold throws, which makes
 * Coupon drop it. ALPHA_NUMERIC codes are shown as they are, so they come back as a text asset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using MisaTro.Model;
using ZXing;
using ZXing.Common;

namespace TaldeVex.Core.Barcode {

	public class BarcodeManager {
		private const int SCALE = 4;
		private const int BAR_HEIGHT = 120;

		private static readonly Dictionary<BarcodeType, BarcodeManager> instances = new Dictionary<BarcodeType, BarcodeManager>();
		private static uint[] crcTable;

		private readonly BarcodeType type;

		private BarcodeManager(BarcodeType type) {
			this.type = type;
		}

		public static BarcodeManager GetInstance(BarcodeType type) {
			lock (instances) {
				BarcodeManager manager;
				if (!instances.TryGetValue(type, out manager)) {
					manager = new BarcodeManager(type);
					instances[type] = manager;
				}
				return manager;
			}
		}

		public Asset GetBarcode(string code) {
			string name = "barcode_" + type + "_" + code;
			if (type == BarcodeType.ALPHA_NUMERIC) {
				return new Asset(name, AssetType.TEXT, Encoding.UTF8.GetBytes(code));
			}
			BitMatrix matrix = new MultiFormatWriter().encode(code, ToFormat(type), 0, 0);
			return new Asset(name, AssetType.IMAGE, ToPng(matrix));
		}

		private static BarcodeFormat ToFormat(BarcodeType type) {
			switch (type) {
				case BarcodeType.CODE_128: return BarcodeFormat.CODE_128;
				case BarcodeType.CODE_39: return BarcodeFormat.CODE_39;
				case BarcodeType.EAN_8: return BarcodeFormat.EAN_8;
				case BarcodeType.EAN_13: return BarcodeFormat.EAN_13;
				case BarcodeType.UPC_A: return BarcodeFormat.UPC_A;
				case BarcodeType.CODABAR: return BarcodeFormat.CODABAR;
				case BarcodeType.QR_CODE: return BarcodeFormat.QR_CODE;
				case BarcodeType.PDF_147: return BarcodeFormat.PDF_417;
				case BarcodeType.DATA_MATRIX: return BarcodeFormat.DATA_MATRIX;
				default: throw new ArgumentException("Unsupported barcode type " + type);
			}
		}

		/// <summary>An 8-bit greyscale PNG of the matrix; a one-row (1D) matrix is stretched to BAR_HEIGHT.</summary>
		private static byte[] ToPng(BitMatrix matrix) {
			int width = matrix.Width * SCALE;
			int rows = matrix.Height == 1 ? BAR_HEIGHT : matrix.Height * SCALE;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true)) {
				byte[] line = new byte[width + 1];
				for (int y = 0; y < rows; y++) {
					int my = matrix.Height == 1 ? 0 : y / SCALE;
					for (int x = 0; x < width; x++) {
						line[x + 1] = matrix[x / SCALE, my] ? (byte) 0 : (byte) 255;
					}
					zlib.Write(line, 0, line.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, rows);
			header[8] = 8; // bit depth; colour type 0 (greyscale), default compression, filter, no interlace
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(Stream png, string kind, byte[] data) {
			byte[] chunk = new byte[data.Length + 12];
			WriteInt(chunk, 0, data.Length);
			Encoding.ASCII.GetBytes(kind, 0, 4, chunk, 4);
			Array.Copy(data, 0, chunk, 8, data.Length);
			WriteInt(chunk, data.Length + 8, (int) Crc(chunk, 4, data.Length + 4));
			png.Write(chunk, 0, chunk.Length);
		}

		private static void WriteInt(byte[] buffer, int offset, int value) {
			buffer[offset] = (byte) (value >> 24);
			buffer[offset + 1] = (byte) (value >> 16);
			buffer[offset + 2] = (byte) (value >> 8);
			buffer[offset + 3] = (byte) value;
		}

		private static uint Crc(byte[] buffer, int offset, int count) {
			if (crcTable == null) {
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++) {
						c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					}
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++) {
				crc = crcTable[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFF;
		}
	}
}
