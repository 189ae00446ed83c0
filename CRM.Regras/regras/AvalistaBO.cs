using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Enumeradores = CRM.Entidades.Enumeradores;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Avalista: the reads and writes the screens make, through AvalistaDAO.
    /// </summary>
    public partial class AvalistaBO
    {
        private readonly AvalistaDAO AvalistaDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public AvalistaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            AvalistaDAO = new AvalistaDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The guarantor; with CarregaDependencias also its marital status.
        /// </summary>
        public async Task<Avalista> GetAsync(long IDAvalista, bool CarregaDependencias = false)
        {
            var Avalista = await AvalistaDAO.GetGenericAsync(IDAvalista);
            if (Avalista != null && CarregaDependencias && Avalista.IDEstadoCivil != null)
                Avalista.EstadoCivilEntidade = await new EstadoCivilDAO(TransactionDB, Controller).GetGenericAsync(Avalista.IDEstadoCivil.Value);
            return Avalista;
        }

        public void Salvar(Avalista entity)
        {
            AvalistaDAO.SaveChanges(entity);
        }

        public Task<List<Avalista>> GetAllWithNoBondOnParceiroAsync(long IDParceiro)
        {
            return AvalistaDAO.GetAllWithNoBondOnParceiroAsync(IDParceiro);
        }

        public Task<IEnumerable<Avalista>> GetAllAsync()
        {
            return AvalistaDAO.GetAllAsync();
        }
    }
}
