/*
 * Question kinds numbered 0 to 7 in order, with Unknown fixed at 999.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum QuestionType
    {
        Multichoice,
        Multichoice2,
        Eliminator,
        Picture,
        Picture2,
        Multichoice_ABC,
        Multichoice2_ABC,
        Simple,
        Unknown = 999
    }
}
