/*
 * Game categories, with None as the default zero value of a new field.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum GameCategory
    {
        None, 
        SymmetricPracticeGame, 
        AsymmetricPracticeGame, 
        CSChallenge, 
        CSCompetition, 
        ElvatorCompetition, 
        ElvatorOndemand
    }
}
