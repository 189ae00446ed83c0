using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Searches of partners' places (LOCAL) for the selectors.
    /// </summary>
    public class BuscaLocalBO
    {
        private readonly LocalDAO LocalDAO;

        public BuscaLocalBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            LocalDAO = new LocalDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The partner's default place(s) for visits.
        /// </summary>
        public Task<List<Local>> GetLocalPadraoParceiroAtendimentoAsync(long IDParceiro)
        {
            return LocalDAO.GetLocalPadraoParceiroAtendimentoAsync(IDParceiro);
        }

        /// <summary>
        /// The places of the partner that the user attends (not through superior users).
        /// </summary>
        public Task<List<Local>> findLocaisPorParceiroAtendimentoAsync(long IDParceiro)
        {
            return LocalDAO.findLocaisPorParceiroAtendimentoAsync(IDParceiro, false);
        }

        /// <summary>
        /// The active places of Param.ListIDParceiro (and of their inferior partners when
        /// TrazLocalParceiroInferior) that the user (the context's when not given) reaches in the
        /// branch; only those with coordinates when ComCoordenadas. Each of them may take the
        /// order's delivery, invoicing and collection, so all three lists hold them.
        /// </summary>
        public async Task<ContainerBuscaLocal> BuscaLocalAsync(ContainerBuscaLocal Param)
        {
            var Locais = await LocalDAO.GetLocaisByContainerBuscaLocalAsync(Param.ListIDParceiro ?? new List<long>(),
                new List<long> { Param.IDUsuario != 0 ? Param.IDUsuario : Contexto.Instance.IDUsuario },
                Param.IDFilial != 0 ? Param.IDFilial : Contexto.Instance.IDFilial,
                true, false, Contexto.Instance.IDGrupoEmpresarial, false, Param.TrazLocalParceiroInferior,
                ComCoordenadas: Param.ComCoordenadas ? true : (bool?)null) ?? new List<Local>();
            Param.ReturnListLocalEntrega = Locais;
            Param.ReturnListLocalFaturamento = new List<Local>(Locais);
            Param.ReturnListLocalCobranca = new List<Local>(Locais);
            return Param;
        }
    }
}
