/*
 * Carries a single settable next-identifier value.
 */
namespace CRM.DAO.contexto
{
    public class NextIDSmart
    {
        public long NextID { get; set; } 
    }
}
