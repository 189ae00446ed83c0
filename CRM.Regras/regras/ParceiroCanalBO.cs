using CRM.Entidades.container;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Sales channels of partners (PARCEIROCANAL).
    /// </summary>
    public class ParceiroCanalBO
    {
        private readonly ParceiroCanalDAO ParceiroCanalDAO;

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ParceiroCanalBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            ParceiroCanalDAO = new ParceiroCanalDAO(TransactionDB, Controller);
        }

        public ParceiroCanal GetParceiroCanal(long IDParceiroCanal)
        {
            return ParceiroCanalDAO.GetPorID(IDParceiroCanal);
        }

        /// <summary>
        /// The channels offered for a partner: its channel links when a partner is given, else
        /// every channel link; each named after its client partner.
        /// </summary>
        public ContainerBuscaParceiroCanalRetorno BuscaParceiroCanal(ContainerBuscaParceiroCanal ContainerBuscaParceiroCanal)
        {
            List<ParceiroCanal> lista;
            if (ContainerBuscaParceiroCanal != null && ContainerBuscaParceiroCanal.IDParceiro > 0)
                lista = ParceiroCanalDAO.GetListByIDParceiro(ContainerBuscaParceiroCanal.IDParceiro);
            else
            {
                lista = ParceiroCanalDAO.GetAll().ToList();
                var parceiroDAO = new ParceiroDAO(TransactionDB, Controller);
                foreach (var canal in lista.Where(c => string.IsNullOrEmpty(c.Descricao) && c.Idparceirocliente.HasValue))
                    canal.Descricao = parceiroDAO.GetPorID(canal.Idparceirocliente.Value, true)?.nome;
            }
            return new ContainerBuscaParceiroCanalRetorno { ReturnListParceiroCanal = lista };
        }

        public Task<ContainerBuscaParceiroCanalRetorno> BuscaParceiroCanalAsync(ContainerBuscaParceiroCanal ContainerBuscaParceiroCanal)
        {
            return Task.Run(() => BuscaParceiroCanal(ContainerBuscaParceiroCanal));
        }
    }
}
