/*
 * Offers a static Log method that takes a message and performs no action.
 */
namespace CRM.DAO
{
    public class DCConsoleLog
    {
        public static void Log(string mensagem)
        {
        }
    }
}
