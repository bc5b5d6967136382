/*
 * Integer division record with Dividend, Divisor, Quotient and Reminder properties.
 */
namespace Contents.AppletControllers.A103
{
    public interface IDivision
    {
        int Dividend { get; set; }
        int Divisor { get; set; }
        int Quotient { get; set; }
        int Reminder { get; set; }
    }
}
