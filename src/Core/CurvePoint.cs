/*
 * Holds one X/Y text pair with source offsets; Clone copies only X and Y, leaving offsets zero.
 */
namespace TortaNor.Core
{
    /// <summary>曲线数据中的一对点。XStart/XLength 与 YStart/YLength 是原文偏移。</summary>
    public sealed class CurvePoint
    {
        public int XStart, XLength, YStart, YLength;
        public string X = "", Y = "";
        public CurvePoint Clone() { return new CurvePoint { X = X, Y = Y }; }
    }
}
