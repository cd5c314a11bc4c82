/*
 * Declares the cross-validation modes as enum values; Full, being first, is the default zero.
 */
using System;

namespace ELROTIA.Plugins.Analysis
{
    public enum CrossValidationType
    {
        Full,
        Random,
        Custom,
        Systematic112233,
        Systematic123123,
        CategoryVariable,
    }
}
