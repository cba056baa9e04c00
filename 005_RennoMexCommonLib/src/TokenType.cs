using System;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// A token is split into bit fields: the function number in the low byte, the operator in bits
    /// 8–10, Parameter and Number as single bits, the constant in bits 16–19, and the parentheses
    /// above those. Mask a value before comparing it. For example, (t &amp; OperatorMask) == Plus.
    /// </summary>
    [Flags]
    public enum TokenType
    {
        None = 0,
        // FunctionMask does have greater priority than Negative
        FunctionMask = 0x000000ff,  // lowest byte
        /// <summary>
        /// .value 2 = "sIn "
        /// </summary>
        Sin = 2,
        /// <summary>
        /// .value 3 = "cOs "
        /// </summary>
        Cos = 3,
        /// <summary>
        /// .value 4 = "tAn "
        /// </summary>
        Tan = 4,
        /// <summary>
        /// .value 5 = "aSin "
        /// </summary>
        Asin = 5,
        /// <summary>
        /// .value 6 = "aCos "
        /// </summary>
        Acos = 6,
        /// <summary>
        /// .value 7 = "aTan "
        /// </summary>
        Atan = 7,
        /// <summary>
        /// .value 8 = "sInh "
        /// </summary>
        Sinh = 8,
        /// <summary>
        /// .value 9 = "cOsh "
        /// </summary>
        Cosh = 9,
        /// <summary>
        /// .value 10 = "tAnh "
        /// </summary>
        Tanh = 10,
        /// <summary>
        /// .value 11 = "aSinh "
        /// </summary>
        Asinh = 11,
        /// <summary>
        /// .value 12 = "aCosh "
        /// </summary>
        Acosh = 12,
        /// <summary>
        /// .value 13 = "aTanh "
        /// </summary>
        Atanh = 13,
        /// <summary>
        /// .value 14 = "eXp "
        /// </summary>
        Exp = 14,
        /// <summary>
        /// .value 15 = "lN "
        /// </summary>
        Ln = 15,
        /// <summary>
        /// .value 16 = "lOg "
        /// </summary>
        Log = 16,
        /// <summary>
        /// .value 17 = "sQr "
        /// </summary>
        Sqr = 17,
        /// <summary>
        /// .value 18 = "sQr3 "
        /// </summary>
        Sqr3 = 18,
        /// <summary>
        /// .value 19 = "sQr4 "
        /// </summary>
        Sqr4 = 19,
        /// <summary>
        /// .value 20 = "sQrt "
        /// </summary>
        Sqrt = 20,
        /// <summary>
        /// .value 21 = "sQrt3 "
        /// </summary>
        Sqrt3 = 21,
        /// <summary>
        /// .value 22 = "sQrt4 "
        /// </summary>
        Sqrt4 = 22,
        /// <summary>
        /// Operators are numbered values inside the field, not single bits, so OR-ing two of them
        /// does not make a set. For example, Plus | Negative gives 0x300, which equals Minus.
        /// </summary>
        OperatorMask = 0x00000700,  // second byte
        /// <summary>
        /// Negative is a value of the operator field, so a test must compare the masked field with
        /// Negative rather than test the single 0x100 bit, which Minus and Power also have.
        /// </summary>
        Negative = 0x00000100
        , Plus = 0x00000200
        , Minus = 0x00000300
        , Multiplication = 0x00000400
        , Division = 0x00000500
        , Power = 0x00000600
        , Parameter = 0x00000800
        , Number = 0x00001000
        , ConstantMask = 0x000f0000
        , NumberMask = ConstantMask | Number | Parameter
        , Pi = 0x00010000
        , LeftParenthesis = 0x00200000
        , RightParenthesis = 0x00300000
    }
}
