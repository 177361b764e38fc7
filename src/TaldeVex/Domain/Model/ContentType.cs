/*
 * Content kinds numbered from 0 in order, TEXT 0 to HTML_GAME 10, with UNKNOWN fixed at 999.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public enum ContentType
    {
        TEXT = 0,
        LINK,
        IMAGE,
        VIDEO,
        SOUND,
        COUPON,
        COMPETITION,
        LINK_COMPETITION,
        EMAIL,
        MOVIE_DETAIL,
        HTML_GAME,
        UNKNOWN = 999
    }
}
