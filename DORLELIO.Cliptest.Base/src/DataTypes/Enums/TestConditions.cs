/*
 * Flags for test conditions; each is a separate bit, so UntilEndOfTest | BeforeTest is 0x05.
 */
using System;


namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

[Flags]
public enum TestConditions
{
    UntilEndOfTest = 0x01,

    OnceDuringTest = 0x02,

    BeforeTest = 0x04,
}
