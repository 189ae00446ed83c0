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
    /// Rules over UsuarioRegistranteExcecoesTabela: the reads and writes the screens make, through UsuarioRegistranteExcecoesTabelaDAO.
    /// </summary>
    public partial class UsuarioRegistranteExcecoesTabelaBO
    {
        private readonly UsuarioRegistranteExcecoesTabelaDAO UsuarioRegistranteExcecoesTabelaDAO;

        public UsuarioRegistranteExcecoesTabelaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            UsuarioRegistranteExcecoesTabelaDAO = new UsuarioRegistranteExcecoesTabelaDAO(TransactionDB, Controller);
        }

        public List<UsuarioRegistranteExcecoesTabela> GetListPorUsuario(long idusuario)
        {
            return UsuarioRegistranteExcecoesTabelaDAO.GetListPorUsuario(idusuario);
        }
    }
}
