/*
 * Two choices with values 1 and 2. The default value 0 matches neither member.
 */
namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public enum VersaoSincronizacao
    {
        LEGADO = 1,
        NOVA = 2
    }
}
