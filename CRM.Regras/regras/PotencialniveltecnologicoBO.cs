using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Potencialniveltecnologico: the reads and writes the screens make, through PotencialNivelTecnologicoDAO.
    /// </summary>
    public partial class PotencialniveltecnologicoBO
    {
        private readonly PotencialNivelTecnologicoDAO PotencialNivelTecnologicoDAO;

        public PotencialniveltecnologicoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PotencialNivelTecnologicoDAO = new PotencialNivelTecnologicoDAO(TransactionDB, Controller);
        }

        public List<Potencialniveltecnologico> GetListPorSafraParaCampoDemonstrativo(long? IDSafra, string Nome = "")
        {
            return PotencialNivelTecnologicoDAO.GetListPorSafraParaCampoDemonstrativo(IDSafra, Nome);
        }

        public Task<List<Potencialniveltecnologico>> GetListPorSafraParaCampoDemonstrativoAsync(long? IDSafra, string Nome = "")
        {
            return PotencialNivelTecnologicoDAO.GetListPorSafraParaCampoDemonstrativoAsync(IDSafra, Nome);
        }

        public List<Pacoteinsumos> GetInsumos(long IDPotencialNivelTecnologico)
        {
            return PotencialNivelTecnologicoDAO.GetInsumos(IDPotencialNivelTecnologico);
        }

        public Task<Potencialniveltecnologico> GetAsync(long ID, Expression<Func<Potencialniveltecnologico, object>>[] CamposConsulta = null, Expression<Func<Potencialniveltecnologico, object>> CondicaoConsulta = null)
        {
            return PotencialNivelTecnologicoDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }

        public Potencialniveltecnologico Get(long ID)
        {
            return PotencialNivelTecnologicoDAO.GetGeneric(ID);
        }
    }
}
