using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over CategoriaDocumentos: the reads and writes the screens make, through CategoriaDocumentosDAO.
    /// </summary>
    public partial class CategoriaDocumentosBO
    {
        private readonly CategoriaDocumentosDAO CategoriaDocumentosDAO;

        public CategoriaDocumentosBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CategoriaDocumentosDAO = new CategoriaDocumentosDAO(TransactionDB, Controller);
        }

        public CategoriaDocumentos Get(long idCategoriaDocumentos)
        {
            return CategoriaDocumentosDAO.Get(idCategoriaDocumentos);
        }

        public Task<List<CategoriaDocumentos>> GetCategoriaDocumentosAsync()
        {
            return CategoriaDocumentosDAO.GetCategoriaDocumentosAsync();
        }
    }
}
