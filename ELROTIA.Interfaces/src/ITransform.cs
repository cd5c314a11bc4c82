/*
 * ApplyTransform turns an IMatrix plus string parameters into an IResult, and two Boolean queries
 * describe the transform.
 */
using System;
using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    public interface ITransform
    {
        IResult ApplyTransform(IMatrix matrix, Dictionary<String, String> parameter);

        Boolean IsDimensionChanged();

        Boolean IsAutopretreatment();
    }
}
