using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Web;


namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for access groups; reads go through hand-written SQL, while key lookups, saves
    /// and removals are inherited.
    /// </summary>
    public class GrupoAcessoDAO : AbstractDAO<GrupoAcesso>
    {
        #region CONTRUTORES

        /// <summary>
        /// Stored as passed, with a default of 0; none of the queries in this class apply it.
        /// </summary>
        public int LimitResultados { get; }

        public GrupoAcessoDAO(ITransactionDB TransactionDB = null,
                              DralaTraController Controller = null,
                              int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
            this.LimitResultados = LimitResultados;
        }

        #endregion

        public List<GrupoAcesso> GetGrupoAcesso()
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                // The "P" alias prefixes the persisted column list so that it matches the FROM
                // alias.
                SQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM GRUPOACESSO P
                              ORDER BY DESCRICAO";

                return SQL.Open<GrupoAcesso>();
            }
        }
        /// <summary>
        /// Returns the other groups that share this group's description and profile type, so an
        /// empty list means no duplicate. Excluding the group's own ID lets an existing group be
        /// saved again without matching itself, and a new group with ID 0 is compared against every
        /// row.
        /// </summary>
        public List<GrupoAcesso> ExisteRegistroComDescricaoETipo(GrupoAcesso GrupoAcesso)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                SQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM GRUPOACESSO P WHERE DESCRICAO = @DESCRICAO AND TIPOPERFIL = @TIPOPERFIL AND IDGRUPOACESSO != @IDGRUPOACESSO
                              ORDER BY DESCRICAO";


                SQL.ParamByName["DESCRICAO"] = GrupoAcesso.Descricao;
                // The profile type is sent as an integer so that it matches the numeric TIPOPERFIL
                // column.
                SQL.ParamByName["TIPOPERFIL"] = Convert.ToInt32(GrupoAcesso.TipoPerfil);
                SQL.ParamByName["IDGRUPOACESSO"] = GrupoAcesso.IDGrupoAcesso;

                return SQL.Open<GrupoAcesso>();
            }
        }
        #region MÉTODOS PÚBLICOS

        /// <summary>
        /// Método para obter a instância da entidade a partir de sua chave primária
        /// porém sem locking.
        /// </summary>
        /// <param name="IDGrupoAcesso">Valor do(s) parâmetro(s) do identificador</param>
        public GrupoAcesso Get(long IDGrupoAcesso)
        {
            return GetGeneric(IDGrupoAcesso);
        }

        /// <summary>
        /// Versão assíncrona do "Get" sem loocking.
        /// </summary>
        /// <param name="IDGrupoAcesso">Valor do(s) parâmetro(s) do identificador</param>
        public async Task<GrupoAcesso> GetAsync(long IDGrupoAcesso)
        {
            return await GetGenericAsync(IDGrupoAcesso);
        }

        /// <summary>
        /// Método para salvar a entidade.
        /// Se o registro ainda não existir, será criado, caso contrário será feito um update.
        /// </summary>
        /// <param name="GrupoAcesso">Instância da entidade a ser salva.</param>
        public void Salvar(GrupoAcesso GrupoAcesso)
        {
            // Unlike the permission DAO, no sequence key is assigned here, so a new group must
            // already carry its ID or get it from SaveChanges.
            SaveChanges(GrupoAcesso);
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
