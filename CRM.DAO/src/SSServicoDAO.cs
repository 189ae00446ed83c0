/*
 * Reads and writes SSSERVICO rows. It looks them up by key, by request id or by a set of work-post
 * ids, and it builds an agenda feed that joins request, partner, service, work post and user. Get
 * and GetAsync share PreparaSQLGet, so their SQL stays identical, and each method opens and
 * disposes its own query over TransactionDB. The GERARAGENDA flag links two members:
 * GetListGerarAgendaAsync only returns services where it is 1, and AtualizarGerarAgenda sets it to
 * 0. That drops the service from later agenda results.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.UDT;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class SSServicoDAO : AbstractDAO<SSServico>
    {
        public SSServicoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public SSServico Get(long IDSSServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDSSServico, oSQL);
                return oSQL.OpenFirstOrDefault<SSServico>();
            }
        }

        public async Task<SSServico> GetAsync(long IDSSServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDSSServico, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<SSServico>();
            }
        }

        /// <summary>
        /// Binds the key as the IDSSSERVICO parameter instead of formatting it into the text. It
        /// only prepares the query; the caller chooses the sync or async open.
        /// </summary>
        private void PreparaSQLGet(long IDSSServico, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                                FROM SSSERVICO
                                WHERE IDSSSERVICO = @IDSSSERVICO";
            oSQL.ParamByName["IDSSSERVICO"] = IDSSServico;
        }

        /// <summary>
        /// With the default IDSSSolicitacao of -1, the query filters on IDSSSOLICITACAO = -1. Alias
        /// prefixes the column list and names the table in the FROM clause.
        /// </summary>
        public List<SSServico> GetByList(long IDSSSolicitacao=-1L, string Alias = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Format index 2 (the alias) goes after the table name and index 1 (the id) goes
                // at the end. With Alias S and id 42 this gives SELECT <columns prefixed by S>
                // FROM SSSERVICO S WHERE IDSSSOLICITACAO = 42. A null alias leaves that slot
                // empty.
                oSQL.SQL = String.Format("SELECT {0} FROM SSSERVICO {2} WHERE IDSSSOLICITACAO = {1}",this.GetStringPersistableAttributes(Alias), IDSSSolicitacao, Alias ?? "");
                return oSQL.Open<SSServico>(); 
            }
        }

        public async Task<List<SSServico>> GetByListAsync(long IDSSSolicitacao = -1L, string Alias = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Must stay textually the same as GetByList so that both forms return the same
                // rows.
                oSQL.SQL = String.Format("SELECT {0} FROM SSSERVICO {2} WHERE IDSSSOLICITACAO = {1}", this.GetStringPersistableAttributes(Alias), IDSSSolicitacao, Alias ?? "");
                return await oSQL.OpenAsync<SSServico>();
            }
        }

        /// <summary>
        /// Every join is INNER, so a service appears only when all of these hold: its request has a
        /// partner, it has a SERVICO row, and at least one SSPOSTODETRABALHO row points to a work
        /// post with a user. One row is produced per user, so a service whose post has two users
        /// comes back twice.
        /// </summary>
        public async Task<List<SSServicoEmailContainer>> GetListGerarAgendaAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // DESCRICAO is built in SQL as the service description, a hyphen and the partner
                // name; description A and partner B give A - B. IDFILIALINCLUSAO appears in the
                // result under the name IDFILIAL.
                oSQL.SQL = $@"SELECT SOLICITACAO.IDPARCEIRO, SOLICITACAO.IDLOCAL, SOLICITACAO.ENDERECO, SERVICO.IDSERVICO, SERVICO.DATAHORAINICIO, SERVICO.DATAHORAFIM, U.IDUSUARIO,
                                     SOLICITACAO.IDFILIALINCLUSAO AS IDFILIAL, S.DESCRICAO || ' - ' || PARCEIRO.NOME AS DESCRICAO, SERVICO.IDSSSERVICO
	                            FROM SSSOLICITACAO SOLICITACAO
                                INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = SOLICITACAO.IDPARCEIRO
	                            INNER JOIN SSSERVICO SERVICO ON SOLICITACAO.IDSSSOLICITACAO = SERVICO.IDSSSOLICITACAO
                                INNER JOIN SERVICO S ON S.IDSERVICO = SERVICO.IDSERVICO
	                            INNER JOIN SSPOSTODETRABALHO SSPOSTO ON SERVICO.IDSSSERVICO = SSPOSTO.IDSSSERVICO
	                            INNER JOIN USUARIO U ON SSPOSTO.IDPOSTODETRABALHO = U.IDPOSTODETRABALHO
	                            WHERE SOLICITACAO.IDPARCEIRO IS NOT NULL 
		                            AND SOLICITACAO.IDLOCAL IS NOT NULL 
		                            AND SERVICO.IDSERVICO IS NOT NULL 
		                            AND DATAHORAINICIO IS NOT NULL 
		                            AND DATAHORAFIM IS NOT NULL 
		                            AND IDUSUARIO IS NOT NULL 
                                    AND SERVICO.GERARAGENDA = 1";
                return await oSQL.OpenAsync<SSServicoEmailContainer>();
            }
        }

        public async Task<List<SSServico>> GetByListIDSSPostoDeTrabalhoAsync(long[] ListIDSSPostoDeTrabalho)
        {
            // An empty id array returns an empty list without querying, because the IN clause
            // would otherwise be IN (), which is not valid SQL.
            if (ListIDSSPostoDeTrabalho.IsEmpty())
            {
                return new List<SSServico>();
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The ids are joined into the IN list, so {3, 7} becomes IN (3,7). DISTINCT
                // collapses the duplicate rows a service would produce when several of the listed
                // work posts point to it.
                oSQL.SQL = $@"SELECT DISTINCT {this.GetStringPersistableAttributes("S")}
                            FROM SSSERVICO S
                            INNER JOIN SSPOSTODETRABALHO P ON S.IDSSSERVICO = P.IDSSSERVICO
                            WHERE P.IDSSPOSTODETRABALHO IN ({string.Join(",", ListIDSSPostoDeTrabalho)})";
                return await oSQL.OpenAsync<SSServico>();
            }
        }

        /// <summary>
        /// Reads the stored row by the entity's IDSSServico first, so Update receives both the
        /// incoming entity and the stored one. The Update call itself is synchronous.
        /// </summary>
        public async Task AtualizarAsync(SSServico servico)
        {
            var antigo = await this.GetGenericAsync(servico.IDSSServico);
            Update(servico, antigo);
        }

        public void AtualizarGerarAgenda(long IDSSServico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Clears the flag for one service only; nothing in this class sets it back to 1.
                oSQL.SQL = $"UPDATE SSSERVICO SET GERARAGENDA = 0 WHERE IDSSSERVICO = @IDSSSERVICO";
                oSQL.ParamByName["IDSSSERVICO"] = IDSSServico;
                oSQL.ExecSQL();
            }
        }
    }
}
