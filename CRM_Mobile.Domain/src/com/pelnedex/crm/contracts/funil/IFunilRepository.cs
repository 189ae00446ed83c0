/*
 * Declares reads of Oportunidade_Funil records and their Oportunidade_Funil_Etapa steps as
 * synchronous and Task-based pairs. It has no IRepository base.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.contracts;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.funil
{
    public interface IFunilRepository
    {
        Task<List<Oportunidade_Funil>> findFunisAsync();         

        /// <summary>
        /// Unlike findFunisAsync, this narrows the result by a user id and a filial id.
        /// </summary>
        Task<List<Oportunidade_Funil>> findFunisSeletorOportunidadeAsync(long IDUsuario, long IDFilial);

        List<Oportunidade_Funil_Etapa> findEtapa(long IDFunil);

        /// <summary>
        /// Takes no arguments, unlike findEtapa, which needs a funil id.
        /// </summary>
        List<Oportunidade_Funil_Etapa> GetProbabilidadesFechamento();

        Task<List<Oportunidade_Funil_Etapa>> findEtapaAsync(long IDFunil);

        Task<List<Oportunidade_Funil_Etapa>> GetProbabilidadesFechamentoAsync();
    }
}
