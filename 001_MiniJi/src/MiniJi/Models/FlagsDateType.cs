/*
 * Byte-backed date granularity, from Year as 0 to Day as 3.
 */
using System.ComponentModel;

namespace MiniJi.Models
{
    [Description("日期类型")]
    public enum FlagsDateType : byte
    {
        Year = 0,
        Month = 1,
        Week = 2,
        Day = 3
    }
}
