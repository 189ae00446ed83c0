using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over UnidadeDeMedida: the reads and writes the screens make, through UnidadeDeMedidaDAO.
    /// </summary>
    public partial class UnidadeDeMedidaBO
    {
        private readonly UnidadeDeMedidaDAO UnidadeDeMedidaDAO;

        public UnidadeDeMedidaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            UnidadeDeMedidaDAO = new UnidadeDeMedidaDAO(TransactionDB, Controller);
        }

        public UnidadeDeMedida Get(long IDUnidadeDeMedida)
        {
            return UnidadeDeMedidaDAO.Get(IDUnidadeDeMedida);
        }

        public Task<UnidadeDeMedida> GetAsync(long IDUnidadeDeMedida)
        {
            return UnidadeDeMedidaDAO.GetAsync(IDUnidadeDeMedida);
        }

        public UnidadeDeMedida GetUnidadeDeMedidaPorProduto(long? IDProduto)
        {
            return UnidadeDeMedidaDAO.GetUnidadeDeMedidaPorProduto(IDProduto);
        }

        public UnidadeDeMedida Get(string Sigla)
        {
            return UnidadeDeMedidaDAO.Get(Sigla);
        }

        public List<UnidadeDeMedida> GetListaUnidadeDeMedida(string Descricao = "")
        {
            return UnidadeDeMedidaDAO.GetListaUnidadeDeMedida(Descricao);
        }

        public List<UnidadeDeMedida> GetListaUnidadeDeMedidaCampoDemostrativo()
        {
            return UnidadeDeMedidaDAO.GetListaUnidadeDeMedidaCampoDemostrativo();
        }

        public Task<List<UnidadeDeMedida>> GetListaUnidadeDeMedidaCampoDemostrativoAsync()
        {
            return UnidadeDeMedidaDAO.GetListaUnidadeDeMedidaCampoDemostrativoAsync();
        }

        public IEnumerable<UnidadeDeMedida> GetAll()
        {
            return UnidadeDeMedidaDAO.GetAll();
        }

        public Task<IEnumerable<UnidadeDeMedida>> GetAllAsync()
        {
            return UnidadeDeMedidaDAO.GetAllAsync();
        }

        /// <summary>The unit of measure with the sigla, or null (also for an empty sigla).</summary>
        public UnidadeDeMedida GetPorSigla(string Sigla)
        {
            return string.IsNullOrWhiteSpace(Sigla) ? null : UnidadeDeMedidaDAO.Get(Sigla);
        }
    }
}
