using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PVPedidoAnexo: the reads and writes the screens make, through PVPedidoAnexoDAO.
    /// </summary>
    public partial class PVPedidoAnexoBO
    {
        private readonly PVPedidoAnexoDAO PVPedidoAnexoDAO;

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVPedidoAnexoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PVPedidoAnexoDAO = new PVPedidoAnexoDAO(TransactionDB, Controller);
        }

        public void Salvar(Entidades.entidades.PVPedidoAnexo PVPedidoAnexo)
        {
            PVPedidoAnexoDAO.Salvar(PVPedidoAnexo);
        }

        public void Excluir(long IDPVPedidoAnexo)
        {
            PVPedidoAnexoDAO.Excluir(IDPVPedidoAnexo);
        }

        public System.Threading.Tasks.Task<List<Entidades.entidades.PVPedidoAnexo>> GetListByPedidoAsync(long IDPVPedido)
        {
            return PVPedidoAnexoDAO.GetListByPedidoAsync(IDPVPedido);
        }

        /// <summary>The order's attachments; with CarregaDependencias, each with its document category.</summary>
        public async System.Threading.Tasks.Task<List<Entidades.entidades.PVPedidoAnexo>> GetListByPedidoAsync(long IDPVPedido, bool CarregaDependencias)
        {
            var Lista = await PVPedidoAnexoDAO.GetListByPedidoAsync(IDPVPedido);
            if (CarregaDependencias && Lista != null)
            {
                var CategoriaDocumentosDAO = new CategoriaDocumentosDAO(TransactionDB, Controller);
                foreach (var Anexo in Lista)
                    Anexo.CategoriaDocumentosEntidade = await CategoriaDocumentosDAO.GetAsync(Anexo.IDCategoriaDocumento);
            }
            return Lista;
        }

        /// <summary>
        /// The attachment; with CarregaCategoria its document category comes with it.
        /// </summary>
        public async System.Threading.Tasks.Task<Entidades.entidades.PVPedidoAnexo> GetAsync(long IDPVPedidoAnexo, bool CarregaCategoria)
        {
            var PVPedidoAnexo = await PVPedidoAnexoDAO.GetGenericAsync(IDPVPedidoAnexo);
            if (PVPedidoAnexo != null && CarregaCategoria)
                PVPedidoAnexo.CategoriaDocumentosEntidade = await new CategoriaDocumentosDAO(TransactionDB, Controller).GetGenericAsync(PVPedidoAnexo.IDCategoriaDocumento);
            return PVPedidoAnexo;
        }
    }
}
