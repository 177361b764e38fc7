/*
 * How a score is expressed: none, total milliseconds left, or score based.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum ScoreFormat
    {
        NONE,
        TOTAL_TIME_LEFT_INMILLIS,
        SCORE_BASED
    }
}
