using System;
using UnityEngine;

namespace Dev
{
    public static class Log
    {
        /// <summary>Writes the exception to the engine's log.</summary>
        public static void E(Exception e)
        {
            Debug.LogException(e);
        }
    }
}
