/*
 * Declares an empty class with no members in this namespace.
 */
namespace ProductDataFinal.App_Data
{
    public class ComplexType1
    {

    }
}
