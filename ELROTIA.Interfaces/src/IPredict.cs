/*
 * Predict takes string key/value parameters and returns its outcome as an IResult.
 */
using System;
using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    public interface IPredict
    {
        IResult Predict(Dictionary<String, String> parameter);
    }
}
