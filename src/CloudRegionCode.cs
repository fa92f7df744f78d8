/*
 * Region bit flags and plain region codes; in the codes, au is 5 and none is 4.
 */
using System;


[Flags]
public enum CloudRegionFlag {
    eu = 1,
    us = 2,
    asia = 4,
    jp = 8,
    au = 16
}
public enum CloudRegionCode
{
    eu = 0,
    us = 1,
    asia = 2,
    jp = 3,
    au = 5,
    none = 4
}
