using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;

namespace CRM.DAO
{
    /// <summary>
    /// Classe que realiza transações do Banco de Dados relacinadas a entidade ConfiguradorAcompanhamentoPotencialCliente.
    /// </summary>
    public class ConfiguradorAcompanhamentoPotencialClienteDAO : AbstractDAO<ConfiguradorAcompanhamentoPotencialCliente>
    {
        /// <summary>
        /// Construtor da classe ConfiguradorAcompanhamentoPotencialClienteDAO
        /// </summary>
        /// <param name="TransactionDB">Conexão com o Banco de Dados</param>
        public ConfiguradorAcompanhamentoPotencialClienteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Método responsável por obter a configuração de acompanhamento de potencial cliente
        /// </summary>
        /// <returns>ConfiguradorAcompanhamentoPotencialCliente cadastrado no Banco de Dados</returns>
        public ConfiguradorAcompanhamentoPotencialCliente Get()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // There is no WHERE clause, so the configuration is read as a single row. If the
                // table held more than one row, which one comes back is not fixed, since there is
                // no ORDER BY.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes(null) + @"
                                FROM CONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE";
                // The table may be empty, so callers must handle a missing configuration.
                return oSQL.OpenFirstOrDefault<ConfiguradorAcompanhamentoPotencialCliente>();
            }
        }

        /// <summary>
        /// Método responsável por obter a configuração de acompanhamento de potencial cliente
        /// </summary>
        /// <returns>ConfiguradorAcompanhamentoPotencialCliente cadastrado no Banco de Dados</returns>
        public async Task<ConfiguradorAcompanhamentoPotencialCliente> GetAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // This is the same single-row read as Get, so keep both queries in step.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes(null) + @"
                                FROM CONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE";
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorAcompanhamentoPotencialCliente>();
            }
        }

        /// <summary>
        /// Método responsável por salvar alterações feitas e novas entidades no Banco de Dados
        /// </summary>
        /// <param name="ConfiguradorAcompanhamentoPotencialCliente">Entidade que poderá ser alterada no Banco de Dados</param>
        public void Salvar(ConfiguradorAcompanhamentoPotencialCliente ConfiguradorAcompanhamentoPotencialCliente)
        {
            this.SaveChanges(ConfiguradorAcompanhamentoPotencialCliente);
        }

        /// <summary>
        /// Método responsável por salvar alterações feitas e novas entidades no Banco de Dados
        /// </summary>
        /// <param name="ConfiguradorAcompanhamentoPotencialCliente">Entidade que poderá ser alterada no Banco de Dados</param>
        public async Task SalvarAsync(ConfiguradorAcompanhamentoPotencialCliente ConfiguradorAcompanhamentoPotencialCliente)
        {
            await this.SaveChangesAsync(ConfiguradorAcompanhamentoPotencialCliente);

            return;
        }
    }
}
