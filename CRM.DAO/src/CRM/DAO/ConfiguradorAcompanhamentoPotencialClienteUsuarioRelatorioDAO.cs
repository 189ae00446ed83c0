using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO
{
    /// <summary>
    /// Classe que realiza transações do Banco de Dados relacinadas a entidade ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio.
    /// </summary>
    public class ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorioDAO : AbstractDAO<ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio>
    {
        /// <summary>
        /// Construtor da classe ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorioDAO
        /// </summary>
        /// <param name="TransactionDB">Conexão com o Banco de Dados</param>
        public ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Método responsável por obter a lista de usuários de relatório relacionados ao configurador de acompanhamento de potencial cliente
        /// </summary>
        /// <param name="IDConfiguradorAcompanhamentoPotencialCliente">ID do Configurador de Acompanhamento de Potencial Cliente.</param>
        /// <returns>Lista de ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio relacionada ao Configurador de Acompanhamento de Potencial Cliente</returns>
        public List<ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio> GetListByConfiguradorAcompanhamentoPotencialCliente(long IDConfiguradorAcompanhamentoPotencialCliente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Rows are not sorted; their order is left to the database.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes(null) + @"
                                FROM CONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTEUSUARIORELATORIO
                                WHERE IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE = @IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE;";
                oSQL.ParamByName["IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE"] = IDConfiguradorAcompanhamentoPotencialCliente;
                return oSQL.Open<ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio>();
            }
        }

        /// <summary>
        /// Método responsável por obter a lista de usuários de relatório relacionados ao configurador de acompanhamento de potencial cliente
        /// </summary>
        /// <param name="IDConfiguradorAcompanhamentoPotencialCliente">ID do Configurador de Acompanhamento de Potencial Cliente.</param>
        /// <returns>Lista de ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio relacionada ao Configurador de Acompanhamento de Potencial Cliente</returns>
        public async Task<List<ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio>> GetListByConfiguradorAcompanhamentoPotencialClienteAsync(long IDConfiguradorAcompanhamentoPotencialCliente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // This query mirrors the synchronous version, so change both together.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes(null) + @"
                                FROM CONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTEUSUARIORELATORIO
                                WHERE IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE = @IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE;";
                oSQL.ParamByName["IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE"] = IDConfiguradorAcompanhamentoPotencialCliente;
                return await oSQL.OpenAsync<ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio>();
            }
        }
        /// <summary>
        /// Returns the report settings where any of the three user columns holds one of the given
        /// consultant IDs. Example: for IDs 4 and 9, a row with IDUSUARIO1 = 2 and IDUSUARIO2 = 9
        /// is returned, and only once, even if more than one column matches.
        /// </summary>
        public List<ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio> GetListPorConsultorList(List<long> IDConsultorList)
        {
            // The IDs are joined once and reused in all three IN lists; 4 and 9 become "4,9".
            string sIDConsultorParam =String.Join(",", IDConsultorList);
            if (IDConsultorList.Count == 0)
                return new List<ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio>();
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes(null) + @"
                                FROM CONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTEUSUARIORELATORIO
                                WHERE IDUSUARIO1 IN (" + sIDConsultorParam + ") OR IDUSUARIO2 IN (" + sIDConsultorParam + ") OR IDUSUARIO3 IN (" + sIDConsultorParam + ");";
                return oSQL.Open<ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio>();
            }
        }

        /// <summary>
        /// Obtém uma entidade atualizada do Banco de Dados.
        /// Geralmente essa busca pode ser feita através do ID da classe, já que esse é a PrimaryKey de todas as tabelas.
        /// </summary>
        /// <returns>Entidade do tipo que aj foi passado</returns>
        public ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio Get(long IDConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio)
        {
            // Unlike the list queries in this class, this lookup by primary key goes through the
            // base class instead of a hand-written SELECT.
            return base.GetGeneric(IDConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio);
        }

        /// <summary>
        /// Obtém uma entidade atualizada do Banco de Dados.
        /// Geralmente essa busca pode ser feita através do ID da classe, já que esse é a PrimaryKey de todas as tabelas.
        /// </summary>
        /// <returns>Entidade do tipo que aj foi passado</returns>
        public async Task<ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio> GetAsync(long IDConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio)
        {
            // This is the same base-class lookup as Get, run asynchronously.
            return await base.GetGenericAsync(IDConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio);
        }

        /// <summary>
        /// Método responsável por salvar alterações feitas e novas entidades no Banco de Dados
        /// </summary>
        /// <param name="ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio">Entidade que poderá ser alterada no Banco de Dados</param>
        public void Salvar(ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio)
        {
            this.SaveChanges(ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio);
        }

        /// <summary>
        /// Método responsável por salvar alterações feitas e novas entidades no Banco de Dados
        /// </summary>
        /// <param name="ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio">Entidade que poderá ser alterada no Banco de Dados</param>
        public async Task SalvarAsync(ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio)
        {
            await this.SaveChangesAsync(ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio);

            return;
        }
    }
}
