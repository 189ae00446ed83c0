/*
 * Names three states with explicit values 0, 1 and 2, so a stored integer keeps mapping to the
 * same member.
 */
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao
{
    public enum CotacaoBloqueioSituacao
    {
        Pendente = 0,
        Aprovado = 1,
        Reprovado = 2

    }
}
