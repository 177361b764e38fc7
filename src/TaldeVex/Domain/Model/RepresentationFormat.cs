/*
 * How a code is shown: as alphanumeric text or in one of several barcode formats, each with a
 * fixed number.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum RepresentationFormat
    {
        ALPHA_NUMERIC = 0,
        CODE_128 = 1,
        CODE_39 = 2,
        EAN_8 = 3,
        EAN_13 = 4,
        UPC_A = 5,
        CODABAR = 6,
        QR_CODE = 7
    }
}
