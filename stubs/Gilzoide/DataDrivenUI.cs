// Stand-in for Gilzoide's Data Driven UI package: the game's files import its namespace but use none of its types.
namespace Gilzoide.DataDrivenUI
{
}
