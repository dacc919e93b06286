/*
 * Holds three public string fields, Name, English and Logout, with no logic.
 */
namespace Binet.ViewModels
{
    public class binetComp
    {
            public string Name;
            public string English;
            public string Logout;
        
    }
}
