/*
 * A writer takes all its inputs as string key/value pairs and reports success as a Boolean.
 */
using System;
using System.Collections.Generic;

namespace ELROTIA.Interfaces
{
    public interface IOutput
    {
        Boolean WriteData(Dictionary<String, String> parameter);
    }
}
