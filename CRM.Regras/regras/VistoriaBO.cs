using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Vistoria: the reads and writes the screens make, through VistoriaDAO.
    /// </summary>
    public partial class VistoriaBO
    {
        private readonly VistoriaDAO VistoriaDAO;

        public VistoriaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            VistoriaDAO = new VistoriaDAO(TransactionDB, Controller);
        }

        public bool ChecarVistoria(long IDSafra, long? IDVinculoImobiliario, long? IDTalhaofisico)
        {
            return VistoriaDAO.ChecarVistoria(IDSafra, IDVinculoImobiliario, IDTalhaofisico);
        }

        public List<ContainerSOLMERAVistoria> GetSOLMERAVistoria(long IDVistoria)
        {
            return VistoriaDAO.GetSOLMERAVistoria(IDVistoria);
        }

        public bool ChecarPlantio(long idSafra, long idVinculoImobiliario, long? IDTalhaoFisico = null, long? IDVariedade = null)
        {
            return VistoriaDAO.ChecarPlantio(idSafra, idVinculoImobiliario, IDTalhaoFisico, IDVariedade);
        }

        public decimal? GetAreaPlantioPorTalhaoFisico(long IDTalhaoFisico, long IDSafra)
        {
            return VistoriaDAO.GetAreaPlantioPorTalhaoFisico(IDTalhaoFisico, IDSafra);
        }

        public List<Vistoriaimagem> GetListVistoriaImagem(long IDVistoria)
        {
            return VistoriaDAO.GetListVistoriaImagem(IDVistoria);
        }

        public decimal GetAreaDoPlantioChave(long IDVinculoImobiliario, long IDSafra, long IDVariedade, long? IDTalhaoFisico = null)
        {
            return VistoriaDAO.GetAreaDoPlantioChave(IDVinculoImobiliario, IDSafra, IDVariedade, IDTalhaoFisico);
        }
    }
}
