/*
 * Time units in increasing length from seconds to millennia, each tagged with a Spanish display
 * label.
 */
using MyBox;

namespace Utils
{
    public enum TimeUnits
    {
        [MyDescription("segundos")]
        s = 0,
        [MyDescription("minutos")]
        min = 1,
        /// <summary>
        /// Unlike its neighbours, this label is an abbreviation rather than a full word.
        /// </summary>
        [MyDescription("h")]
        h = 2,
        [MyDescription("día")]
        day = 3,
        [MyDescription("semana")]
        week = 4,
        [MyDescription("mes")]
        month = 5,
        [MyDescription("año")]
        year = 6,
        [MyDescription("siglo")]
        century = 7,
        [MyDescription("milenio")]
        milenium = 8,
    }
}
