/*
 * A reader checks a file name with IsValid and builds an IResult from string parameters in
 * ReadData.
 */
using System;
using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    public interface IInput
    {
        IResult ReadData(Dictionary<string, String> parameter);

        bool IsValid(string filename);
    }
}
