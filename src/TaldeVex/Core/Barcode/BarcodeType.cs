/// <summary>Scanner supported barcode types.</summary>
namespace TaldeVex.Core.Barcode {
	/// <summary>
	/// Values count up from zero in declared order, so each member's number depends on its
	/// position.
	/// </summary>
	public enum BarcodeType {
		ALPHA_NUMERIC = 0,
        CODE_128,
        CODE_39,
        EAN_8,
        EAN_13,
        UPC_A,
        CODABAR,
		QR_CODE,
		PDF_147,
		DATA_MATRIX
	}
}
