using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Formulador: the reads and writes the screens make, through FormuladorDAO.
    /// </summary>
    public partial class FormuladorBO
    {
        private readonly FormuladorDAO FormuladorDAO;

        public FormuladorBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            FormuladorDAO = new FormuladorDAO(TransactionDB, Controller);
        }

        public Task<List<Formulador>> GetFormuladosAsync(long? IDCidade, long? IDParceiro, DateTime? data, TipoBuscaFormulador tipoBusca)
        {
            return FormuladorDAO.GetFormuladosAsync(IDCidade, IDParceiro, data, tipoBusca);
        }
    
        public Task<List<Formulador_Formula>> GetFormulasAsync(long IDFormulador)
        {
            return new Formulador_FormulaDAO().GetListPorFormuladorAsync(IDFormulador);
        }

        public Task<List<ResultadoPorNutriente>> GetResultadoPorNutrienteAsync(long IDFormulador_Formula)
        {
            return FormuladorDAO.GetResultadoPorNutrienteAsync(IDFormulador_Formula);
        }

        public Task<List<ResultadoPorMateriaPrima>> GetResultadoPorMateriaPrimaAsync(long IDFormulador_Formula)
        {
            return FormuladorDAO.GetResultadoPorMateriaPrimaAsync(IDFormulador_Formula);
        }
    }
}
