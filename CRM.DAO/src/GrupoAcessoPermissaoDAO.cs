using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Web;


namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the links between an access group and a web menu item, one row per granted
    /// item.
    /// </summary>
    public class GrupoAcessoPermissaoDAO : AbstractDAO<GrupoAcessoPermissao>
    {
        #region CONTRUTORES

        public int LimitResultados { get; }

        public GrupoAcessoPermissaoDAO(ITransactionDB TransactionDB = null,
                              DralaTraController Controller = null,
                              int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
            this.LimitResultados = LimitResultados;
        }

        #endregion

        public List<GrupoAcessoPermissao> GetGrupoAcessoPermissao()
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                // The empty alias produces unprefixed column names, which suits this single-table
                // query without an alias.
                SQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("") + @"
                               FROM GRUPOACESSOPERMISSAO";
                return SQL.Open<GrupoAcessoPermissao>();
            }
        }

        public List<GrupoAcessoPermissao> GetItemMenuWebGrupoAcesso(decimal idGrupoAcesso)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                // Only the three key columns are selected, so any other properties of the returned
                // entities remain at their defaults.
                SQL.SQL = @" SELECT IDGRUPOACESSOPERMISSAO, IDGRUPOACESSO, IDITEMMENUWEB FROM GRUPOACESSOPERMISSAO WHERE IDGRUPOACESSO = @IDGRUPOACESSO ";
                // Passed as a decimal, while GetPorGrupo passes a long for the same column.
                SQL.ParamByName["IDGRUPOACESSO"] = idGrupoAcesso;

                return SQL.Open<GrupoAcessoPermissao>();

            }
        }


        #region MÉTODOS PÚBLICOS

        /// <summary>
        /// Método para obter a instância da entidade a partir de sua chave primária
        /// porém sem locking.
        /// </summary>
        /// <param name="IDGrupoAcessoPermissao">Valor do(s) parâmetro(s) do identificador</param>
        public GrupoAcessoPermissao Get(long IDGrupoAcessoPermissao)
        {
            return GetGeneric(IDGrupoAcessoPermissao);
        }

        /// <summary>
        /// Despite the parameter name, the value is matched against IDGRUPOACESSO, so it lists
        /// every permission of one group with all columns filled.
        /// </summary>
        public List<GrupoAcessoPermissao> GetPorGrupo(long IDItemmenuWeb)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                SQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM GRUPOACESSOPERMISSAO P WHERE P.IDGRUPOACESSO = @IDGRUPOACESSO
                              ";
                SQL.ParamByName["IDGRUPOACESSO"] = IDItemmenuWeb;

                return SQL.Open<GrupoAcessoPermissao>();
            }
        }

        /// <summary>
        /// Versão assíncrona do "Get" sem loocking.
        /// </summary>
        /// <param name="IDGrupoAcessoPermissao">Valor do(s) parâmetro(s) do identificador</param>
        public async Task<GrupoAcessoPermissao> GetAsync(long IDGrupoAcessoPermissao)
        {
            return await GetGenericAsync(IDGrupoAcessoPermissao);
        }

        /// <summary>
        /// Método para salvar a entidade.
        /// Se o registro ainda não existir, será criado, caso contrário será feito um update.
        /// </summary>
        /// <param name="GrupoAcessoPermissao">Instância da entidade a ser salva.</param>
        public void Salvar(GrupoAcessoPermissao GrupoAcessoPermissao)
        {
            // A new key is drawn only when no row exists yet, so saving an existing permission
            // keeps its ID. Drawing unconditionally would consume a sequence value and change the
            // key of an existing row.
            if (!GetGenericExists(GrupoAcessoPermissao))
            {
                // The key comes from the GRUPOACESSOPERMISSAO sequence before SaveChanges, so the
                // insert already carries it.
                GrupoAcessoPermissao.IDGrupoAcessoPermissao = Controller.GetNextID("GRUPOACESSOPERMISSAO","");
            }
            SaveChanges(GrupoAcessoPermissao);
        }

        /// <summary>
        /// Método para remover a entidade a partir da chave primária.
        /// </summary>
        /// <param name="ID">Identificador da tabela/model que será removida.</param>
        public void Remover(long ID)
        {
            Remove(ID);
        }

        #endregion

    }
}
