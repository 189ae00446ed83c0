/*
 * Two choices, Simples and Composto, with the implicit values 0 and 1.
 */
namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public enum DCJuros
    {
        Simples,
        Composto
    }
}
