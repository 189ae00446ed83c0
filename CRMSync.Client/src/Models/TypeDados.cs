/*
 * AllTables is 1 and Dados is 2; the default zero matches neither member.
 */
using CRM.Entidades.EnumDescription;

namespace CRMSync.Client.Models
{
    public enum TypeDados
    {
        [EnumDescription("Todas tabelas")]
        AllTables = 1,

        [EnumDescription("Somente dados")]
        Dados = 2
    }
}
