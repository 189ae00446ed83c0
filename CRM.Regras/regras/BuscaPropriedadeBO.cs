using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Property searches for the selectors: the properties on the sites the user (the context's
    /// when the search names none) reaches, of the partner when one is given, filtered by a part
    /// of the description; each property once.
    /// </summary>
    public class BuscaPropriedadeBO
    {
        private readonly PropriedadeDAO PropriedadeDAO;

        public BuscaPropriedadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PropriedadeDAO = new PropriedadeDAO(TransactionDB, Controller);
        }

        private static long Usuario(ContainerBuscaPropriedade Param)
        {
            return Param.IDUsuario != 0 ? Param.IDUsuario : Contexto.Instance.IDUsuario;
        }

        private static List<Propriedade> UmaVezCada(List<Propriedade> Lista)
        {
            return (Lista ?? new List<Propriedade>()).GroupBy(x => x.IDPropriedade).Select(x => x.First()).ToList();
        }

        /// <summary>Fills ReturnListPropriedade with the properties found.</summary>
        public ContainerBuscaPropriedade BuscaPropriedade(ContainerBuscaPropriedade Param)
        {
            Param.ReturnListPropriedade = UmaVezCada(PropriedadeDAO.BuscaPropriedade(Usuario(Param), Param.IDParceiro, Param.Descricao));
            return Param;
        }

        /// <summary>Fills ReturnListPropriedadeConsulta with the properties found, with their site's address and phone.</summary>
        public ContainerBuscaPropriedade GetBuscaPropriedade(ContainerBuscaPropriedade Param)
        {
            Param.ReturnListPropriedadeConsulta = UmaVezCada(PropriedadeDAO.BuscaPropriedade(Usuario(Param), Param.IDParceiro, Param.Descricao));
            return Param;
        }

        /// <inheritdoc cref="GetBuscaPropriedade"/>
        public async Task<ContainerBuscaPropriedade> GetBuscaPropriedadeAsync(ContainerBuscaPropriedade Param)
        {
            Param.ReturnListPropriedadeConsulta = UmaVezCada(await PropriedadeDAO.BuscaPropriedadeAsync(Usuario(Param), Param.IDParceiro, Param.Descricao));
            return Param;
        }
    }
}
