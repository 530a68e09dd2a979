/*
 * Serializable result holder whose success flag starts false, with error code and message.
 */
using System;

namespace EvveNex.ExternalService.Model
{
    [Serializable]
    public class BaseReturn
    {
        public bool success = false;

        public string errCode = "";

        public string errMsg = "";

    }
}
