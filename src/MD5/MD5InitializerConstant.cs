/*
 * Four initial MD5 state words; the uint base is needed because B and C exceed int.MaxValue.
 */
namespace MD5 {
	public enum MD5InitializerConstant : uint
	{
		A = 1732584193,
		B = 4023233417,
		C = 2562383102,
		D = 271733878

	}
}
