/*
 * Declares an empty public class whose parameterless constructor does nothing.
 */
namespace JalnoVio
{
    public class Dummy
    {
        public Dummy()
        {
        }
    }
}
