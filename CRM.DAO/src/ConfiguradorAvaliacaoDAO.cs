/*
 * Data access for evaluation configurator records, built on the generic AbstractDAO base, which
 * supplies the key lookups, the existence checks, SaveChanges and Remove. Hand-written queries
 * open a query object on the shared TransactionDB, bind named parameters and map the first
 * matching row into a ConfiguradorAvaliacao, which is the default when nothing matches. Lookups go
 * by the record's own ID, by an applied machine evaluation that points to it, or by a
 * case-insensitive description match. Saving stamps the creation time and user only on first
 * insert.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorAvaliacaoDAO : AbstractDAO<ConfiguradorAvaliacao>
    {
        public ConfiguradorAvaliacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Delegates to the base lookup by key, so the columns and mapping come from the entity's
        /// persistable attributes.
        /// </summary>
        public async Task<ConfiguradorAvaliacao> GetAsync(long IDConfiguradorAvaliacao)
        {
            return await GetGenericAsync(IDConfiguradorAvaliacao);
        }

        public async Task<bool> GetExistsAsync(long IDConfiguradorAvaliacao)
        {
            // The base existence check takes an entity instead of a key, so a throwaway instance
            // is built with only the ID set.
            var pIDConfiguradorAvaliacao = new ConfiguradorAvaliacao() { IDConfiguradorAvaliacao = IDConfiguradorAvaliacao };
            return await GetGenericExistsAsync(pIDConfiguradorAvaliacao);
        }

        public ConfiguradorAvaliacao GetByIDConfiguradorAvaliacao(long IDConfiguradorAvaliacao)
        {
            // The using block disposes the query object once the row has been read and mapped.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The select list comes from the entity's persistable attributes, prefixed with
                // alias R, so it follows the mapped columns.
                oSQL.SQL = $@"SELECT
                                    {GetStringPersistableAttributes("R")}
                             FROM
                                 CONFIGURADORAVALIACAO R
                             WHERE
                                 R.IDCONFIGURADORAVALIACAO = @IDCONFIGURADORAVALIACAO";
                oSQL.ParamByName["IDCONFIGURADORAVALIACAO"] = IDConfiguradorAvaliacao;
                return oSQL.OpenFirstOrDefault<ConfiguradorAvaliacao>();
            }
        }

        /// <summary>
        /// Finds the configurator through the AVALIACAOMAQUINAAPLICADA row that references it.
        /// Because of the inner join, the default comes back when that row does not exist or its
        /// IDCONFIGURADORAVALIACAO matches no configurator.
        /// </summary>
        public ConfiguradorAvaliacao GetByIDAvaliacaoMaquinaAplicada(long IdAvaliacaoMaquinaAplicada)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT
                                    {GetStringPersistableAttributes("R")}
                             FROM
                                 AVALIACAOMAQUINAAPLICADA AMA
                                 INNER JOIN CONFIGURADORAVALIACAO R ON R.IDCONFIGURADORAVALIACAO = AMA.IDCONFIGURADORAVALIACAO
                             WHERE
                                 AMA.idavaliacaomaquinaaplicada = @IDAVALIACAOMAQUINAAPLICADA";
                oSQL.ParamByName["IDAVALIACAOMAQUINAAPLICADA"] = IdAvaliacaoMaquinaAplicada;
                return oSQL.OpenFirstOrDefault<ConfiguradorAvaliacao>();
            }
        }

        /// <summary>
        /// Same query as GetByIDAvaliacaoMaquinaAplicada, but the read is awaited.
        /// </summary>
        public async Task<ConfiguradorAvaliacao> GetByIDAvaliacaoMaquinaAplicadaAsync(long IdAvaliacaoMaquinaAplicada)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT
                                    {GetStringPersistableAttributes("R")}
                             FROM
                                 AVALIACAOMAQUINAAPLICADA AMA
                                 INNER JOIN CONFIGURADORAVALIACAO R ON R.IDCONFIGURADORAVALIACAO = AMA.IDCONFIGURADORAVALIACAO
                             WHERE
                                 AMA.idavaliacaomaquinaaplicada = @IDAVALIACAOMAQUINAAPLICADA";
                oSQL.ParamByName["IDAVALIACAOMAQUINAAPLICADA"] = IdAvaliacaoMaquinaAplicada;
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorAvaliacao>();
            }
        }

        /// <summary>
        /// Returns the first active configurator whose description matches case-insensitively and
        /// whose CODIGO differs from the given one. A non-null result means another active record
        /// already uses that description, so passing the record's own code keeps it from matching
        /// itself.
        /// </summary>
        public ConfiguradorAvaliacao VerificarDescricao(string descricao, long codigo)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT
                                    {GetStringPersistableAttributes("R")}
                             FROM
                                 CONFIGURADORAVALIACAO R
                             WHERE
                                   R.ATIVO = 1
                                AND R.DESCRICAO ILIKE (@DESCRICAO)
                                AND R.CODIGO <> @CODIGO";
                // The value goes to ILIKE as given, so any % or _ in it acts as a wildcard.
                oSQL.ParamByName["DESCRICAO"] = descricao;
                oSQL.ParamByName["CODIGO"] = codigo;
                return oSQL.OpenFirstOrDefault<ConfiguradorAvaliacao>();
            }
        }

        public void Salvar(ConfiguradorAvaliacao ConfiguradorAvaliacao)
        {
            // On first insert the creation timestamp and user come from the current context. An
            // existing record keeps its original stamps because this block is skipped, and it has
            // to run before SaveChanges so the values are stored.
            if (!GetGenericExists(ConfiguradorAvaliacao))
            {
                ConfiguradorAvaliacao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                ConfiguradorAvaliacao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }

            SaveChanges(ConfiguradorAvaliacao);
        }

        public void Excluir(long IDConfiguradorAvaliacao)
        {
            Remove(IDConfiguradorAvaliacao);
        }
    }
}
