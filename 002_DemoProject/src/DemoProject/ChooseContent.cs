/*
 * Choice payload: a text plus a number that S5Movie's choice handlers switch on.
 */
namespace DemoProject
{
    public class ChooseContent
    {
        public string chooseContent;
        public int number;
    }
}
