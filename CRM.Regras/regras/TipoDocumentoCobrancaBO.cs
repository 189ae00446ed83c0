using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Contexto = CRM.DAO.Contexto;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Tipodocumentocobranca: the reads and writes the screens make, through TipoDocumentoCobrancaDAO.
    /// </summary>
    public partial class TipoDocumentoCobrancaBO
    {
        private readonly TipoDocumentoCobrancaDAO TipoDocumentoCobrancaDAO;

        public TipoDocumentoCobrancaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TipoDocumentoCobrancaDAO = new TipoDocumentoCobrancaDAO(TransactionDB, Controller);
        }

        public List<Tipodocumentocobranca> GetTipoDocumentoCobrancaPorDescricao(string Descricao = "")
        {
            return TipoDocumentoCobrancaDAO.GetTipoDocumentoCobrancaPorDescricao(Descricao);
        }
    }
}
