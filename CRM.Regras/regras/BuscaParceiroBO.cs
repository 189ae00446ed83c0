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
    /// Partner searches of the selectors: the user's portfolio in the branch and business group,
    /// narrowed by a part of the name and capped at the container's Limit (0: no cap).
    /// </summary>
    public class BuscaParceiroBO
    {
        private readonly ParceiroDAO ParceiroDAO;

        public BuscaParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ParceiroDAO = new ParceiroDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// Fills Param.ReturnListParceiro with the partners of the portfolio of Param.IDUsuario (or
        /// of the users given) in Param.IDFilial and Param.IDGrupoEmpresarial whose name holds
        /// Param.IlikeNomeParceiro, sorted by name.
        /// </summary>
        public ContainerBuscaParceiro BuscaParceiro(ContainerBuscaParceiro Param, List<long> ListaIDUsuario = null)
        {
            // The credit-proposal portfolio query is the server's (ILIKE); on the device the
            // context user's portfolio is searched with LIKE (ParceiroDAO.GetParceiros).
            if (!Contexto.Instance.ContextoWeb())
            {
                Param.ReturnListParceiro = ParceiroDAO.GetParceiros(Param.IDGrupoEmpresarial, true, Param.IlikeNomeParceiro ?? string.Empty, Param.Limit);
                return Param;
            }
            Param.ReturnListParceiro = ParceiroDAO.GetParceiroCarteiraUsuarioPropostaCredito(ListaIDUsuario ?? new List<long> { Param.IDUsuario },
                Param.IDFilial, Param.IDGrupoEmpresarial, Param.IlikeNomeParceiro ?? string.Empty, Param.Limit > 0 ? Param.Limit : (long?)null);
            return Param;
        }

        public Task<ContainerBuscaParceiro> BuscaParceiroAsync(ContainerBuscaParceiro Param, List<long> ListaIDUsuario = null)
        {
            return Task.Run(() => BuscaParceiro(Param, ListaIDUsuario));
        }

        /// <summary>
        /// The partners a follow-up flow may be opened for: the same portfolio search.
        /// </summary>
        public Task<ContainerBuscaParceiro> BuscaParceiroFluxoAsync(ContainerBuscaParceiro Param)
        {
            return BuscaParceiroAsync(Param);
        }

        /// <summary>
        /// The context user's partners whose name holds Nome (active ones only when SomenteAtivos),
        /// of the context's business group when BuscarPorGrupoEmpresarial, at most QuantidadeRetorno.
        /// </summary>
        public ContainerBuscaParceiro SeletorParceiro(string Nome, int QuantidadeRetorno = 50, bool SomenteAtivos = true, bool BuscarPorGrupoEmpresarial = false)
        {
            return new ContainerBuscaParceiro
            {
                IDUsuario = Contexto.Instance.IDUsuario,
                IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                IlikeNomeParceiro = Nome,
                Limit = QuantidadeRetorno,
                ReturnListParceiro = ParceiroDAO.GetParceiros(BuscarPorGrupoEmpresarial ? Contexto.Instance.IDGrupoEmpresarial : (long?)null, SomenteAtivos, Nome ?? string.Empty, QuantidadeRetorno)
            };
        }

        public async Task<ContainerBuscaParceiro> SeletorParceiroAsync(string Nome, int QuantidadeRetorno = 50, bool SomenteAtivos = true, bool BuscarPorGrupoEmpresarial = false)
        {
            return new ContainerBuscaParceiro
            {
                IDUsuario = Contexto.Instance.IDUsuario,
                IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                IlikeNomeParceiro = Nome,
                Limit = QuantidadeRetorno,
                ReturnListParceiro = await ParceiroDAO.GetParceirosAsync(BuscarPorGrupoEmpresarial ? Contexto.Instance.IDGrupoEmpresarial : (long?)null, SomenteAtivos, Nome ?? string.Empty, QuantidadeRetorno)
            };
        }

        /// <summary>
        /// Partners of the user's portfolio that have no superior partner.
        /// </summary>
        public Task<List<Parceiro>> GetListParceirosDoUsuarioSuperiorAsync(long? IDParceiro = null, string parceiroNome = "", bool mostrarSomenteAtivos = true, long? IDCidade = null, int limit = 0)
        {
            return ParceiroDAO.GetListParceirosDoUsuarioSuperiorAsync(IDParceiro, parceiroNome ?? string.Empty, mostrarSomenteAtivos, IDCidade, limit);
        }

        /// <summary>
        /// The partners a demonstration field may be opened for: the same portfolio search.
        /// </summary>
        public ContainerBuscaParceiro BuscaParceiroDemonstrativo(ContainerBuscaParceiro Param)
        {
            return BuscaParceiro(Param);
        }
    }
}
