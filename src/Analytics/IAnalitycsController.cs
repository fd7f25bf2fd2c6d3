/*
 * Analytics with Init and Send overloads pairing a string with a double, an int or a string.
 */
namespace Analytics
{
    public interface IAnalitycsController
    {
        void Init();
        void Send(string param1, double value);
        void Send(string param1, int value);
        void Send(string param1, string param2);
    }
}
