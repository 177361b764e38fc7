/*
 * Whether media plays from cache or is streamed.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum PlayBackType
    {
        CACHED, 
        STREAMED
    }
}
