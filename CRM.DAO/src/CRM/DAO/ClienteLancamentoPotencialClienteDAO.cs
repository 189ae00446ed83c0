using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using static CRM.DAO.Contexto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO
{
    /// <summary>
    /// Classe que realiza transações do Banco de Dados relacinadas a entidade ClienteLancamentoPotencialCliente.
    /// </summary>
    public class ClienteLancamentoPotencialClienteDAO : AbstractDAO<ClienteLancamentoPotencialCliente>
    {
        /// <summary>
        /// Construtor da classe ClienteLancamentoPotencialClienteDAO
        /// </summary>
        /// <param name="TransactionDB">Conexão com o Banco de Dados</param>
        public ClienteLancamentoPotencialClienteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Obtém uma entidade atualizada do Banco de Dados.
        /// Geralmente essa busca pode ser feita através do ID da classe, já que esse é a PrimaryKey de todas as tabelas.
        /// </summary>
        /// <returns>Entidade do tipo que aj foi passado</returns>
        public ClienteLancamentoPotencialCliente Get(long IDClienteLancamentoPotencialCliente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes(null) + @"
                                FROM CLIENTELANCAMENTOPOTENCIALCLIENTE
                                WHERE IDCLIENTELANCAMENTOPOTENCIALCLIENTE = @IDCLIENTELANCAMENTOPOTENCIALCLIENTE";
                oSQL.ParamByName["IDCLIENTELANCAMENTOPOTENCIALCLIENTE"] = IDClienteLancamentoPotencialCliente;
                return oSQL.OpenFirstOrDefault<ClienteLancamentoPotencialCliente>();
            }
        }

        /// <summary>
        /// Obtém uma entidade atualizada do Banco de Dados.
        /// Geralmente essa busca pode ser feita através do ID da classe, já que esse é a PrimaryKey de todas as tabelas.
        /// </summary>
        /// <returns>Entidade do tipo que aj foi passado</returns>
        public async Task<ClienteLancamentoPotencialCliente> GetAsync(long IDClienteLancamentoPotencialCliente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes(null) + @"
                                FROM CLIENTELANCAMENTOPOTENCIALCLIENTE
                                WHERE IDCLIENTELANCAMENTOPOTENCIALCLIENTE = @IDCLIENTELANCAMENTOPOTENCIALCLIENTE";
                oSQL.ParamByName["IDCLIENTELANCAMENTOPOTENCIALCLIENTE"] = IDClienteLancamentoPotencialCliente;
                return await oSQL.OpenFirstOrDefaultAsync<ClienteLancamentoPotencialCliente>();
            }
        }

        /// <summary>
        /// Método responsável por obter a lista de pessoas relacionada ao lançamento de potencial cliente
        /// </summary>
        /// <param name="IDLancamentoPotencialCliente">ID do Lançamento de Potencial de Cliente.</param>
        /// <returns>Lista de ClienteLancamentoPotencialCliente relacionadas ao Lançamento de Potencial de Cliente</returns>
        public List<ClienteLancamentoPotencialCliente> GetList(long IDLancamentoPotencialCliente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The columns take the alias C because PARCEIRO is joined in. The inner join drops
                // rows whose partner has no PARCEIRO row, and the result is sorted by partner
                // name.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("C") + @"
                                FROM CLIENTELANCAMENTOPOTENCIALCLIENTE  C INNER JOIN PARCEIRO P ON P.IDPARCEIRO = C.IDPARCEIRO
                                WHERE C.IDLANCAMENTOPOTENCIALCLIENTE = @IDLANCAMENTOPOTENCIALCLIENTE ORDER BY P.NOME;";
                oSQL.ParamByName["IDLANCAMENTOPOTENCIALCLIENTE"] = IDLancamentoPotencialCliente;
                return oSQL.Open<ClienteLancamentoPotencialCliente>();
            }
        }

        /// <summary>
        /// Método responsável por obter a lista de pessoas relacionada ao lançamento de potencial cliente
        /// </summary>
        /// <param name="IDLancamentoPotencialCliente">ID do Lançamento de Potencial de Cliente.</param>
        /// <returns>Lista de ClienteLancamentoPotencialCliente relacionadas ao Lançamento de Potencial de Cliente</returns>
        public async Task<List<ClienteLancamentoPotencialCliente>> GetListAsync(long IDLancamentoPotencialCliente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Unlike GetList, this reads the table alone. Rows are not sorted by partner name,
                // and they are returned even when the partner has no PARCEIRO row.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes(null) + @"
                                FROM CLIENTELANCAMENTOPOTENCIALCLIENTE
                                WHERE IDLANCAMENTOPOTENCIALCLIENTE = @IDLANCAMENTOPOTENCIALCLIENTE;";
                oSQL.ParamByName["IDLANCAMENTOPOTENCIALCLIENTE"] = IDLancamentoPotencialCliente;
                return await oSQL.OpenAsync<ClienteLancamentoPotencialCliente>();
            }
        }

        /// <summary>
        /// Método responsável por obter a lista de parceiros relacionada ao lançamento de potencial cliente
        /// </summary>
        /// <param name="IDLancamentoPotencialCliente">ID do lançamento de potencial cliente</param>
        /// <param name="IDUsuarioConsultor">ID do usuário consultor</param>
        /// <param name="IDParceiro">ID do Parceiro</param>
        /// <param name="Status">Status do lançamento de potencial de cliente</param>
        /// <param name="Parceiros">Parceiros que podem consultar.</param>
        public List<ClienteLancamentoPotencialCliente> GetListBuscaAsync(long IDLancamentoPotencialCliente, long IDUsuarioConsultor, long IDParceiro, LancamentoPotencialClienteStatus Status, List<Parceiro> Parceiros)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // This is used only to build SQL text for the other-consultant branch. That
                // branch's query joins PARCEIROS rather than PARCEIRO, so it depends on the
                // prepended text to supply that partner set.
                ParceiroDAO oParceiroDAO = new ParceiroDAO();
                // This stays empty when the status is NENHUM, so every status is returned.
                string sAdicionalStatus = "";
                if (Status != LancamentoPotencialClienteStatus.NENHUM)
                {
                    // Partners with no row for the entry count as status 1 through the COALESCE,
                    // so filtering by status 1 also returns unlinked partners. The @STATUS = -1
                    // test lets that value match any status.
                    sAdicionalStatus = " AND(@STATUS = -1 OR COALESCE(CLPC.STATUS, 1) = @STATUS) ";
                }
                // -1 means no consultant was chosen. In that case, or when the consultant is
                // Instance.IDUsuario, the partners come from the Parceiros argument. Otherwise
                // they come from that consultant's portfolio SQL, and Parceiros is not used.
                if (IDUsuarioConsultor == -1 || IDUsuarioConsultor == Instance.IDUsuario)
                {
                    if (Parceiros.Count == 0)
                        return new List<ClienteLancamentoPotencialCliente>();
                    // The RIGHT JOIN keeps every allowed partner even when it has no row for this
                    // entry; such partners come back with -1 IDs and status 1. Example: entry 10
                    // has a row for partner 5 with status 3, and Parceiros holds 5 and 7. The
                    // result has partner 5 with its row, and partner 7 with
                    // IDCLIENTELANCAMENTOPOTENCIALCLIENTE -1 and status 1. @IDPARCEIRO = -1 means
                    // any partner.
                    oSQL.SQL = @"
                            SELECT 
	                            COALESCE(CLPC.IDCLIENTELANCAMENTOPOTENCIALCLIENTE, -1) AS IDCLIENTELANCAMENTOPOTENCIALCLIENTE,
	                            COALESCE(CLPC.IDLANCAMENTOPOTENCIALCLIENTE, -1) AS IDLANCAMENTOPOTENCIALCLIENTE,
	                            P.IDPARCEIRO AS IDPARCEIRO,
	                            COALESCE(CLPC.STATUS, 1) AS STATUS,
	                            COALESCE(CLPC.DATAHORACADASTRO, NULL) AS DATAHORACADASTRO,
	                            COALESCE(CLPC.DATAHORAALTERACAO, NULL) AS DATAHORAALTERACAO,
	                            COALESCE(CLPC.IDUSUARIOCADASTRO, -1) AS IDUSUARIOCADASTRO,
	                            COALESCE(CLPC.IDUSUARIOALTERACAO, -1) AS IDUSUARIOALTERACAO
                            FROM (SELECT " + this.GetStringPersistableAttributes(null) + @" FROM CLIENTELANCAMENTOPOTENCIALCLIENTE 
                                WHERE IDLANCAMENTOPOTENCIALCLIENTE =  @IDLANCAMENTOPOTENCIALCLIENTE) CLPC
                            RIGHT JOIN PARCEIRO P ON (CLPC.IDPARCEIRO = P.IDPARCEIRO) 
                            WHERE (@IDPARCEIRO = -1 OR P.IDPARCEIRO = @IDPARCEIRO) AND P.IDPARCEIRO IN (" + String.Join(",", Parceiros.Select(x => x.IDParceiro)) + @")
                            " + sAdicionalStatus + ";";
                }
                else
                {
                    //Leio com a instrução para poder pegar a leitura interna de Usuario
                    oSQL.SQL = oParceiroDAO.GetSQLCarteiraParceirosPorUsuarios(new List<long>() { (IDUsuarioConsultor == -1 ? Instance.IDUsuario : IDUsuarioConsultor) }) + @"
                            SELECT 
	                            COALESCE(CLPC.IDCLIENTELANCAMENTOPOTENCIALCLIENTE, -1) AS IDCLIENTELANCAMENTOPOTENCIALCLIENTE,
	                            COALESCE(CLPC.IDLANCAMENTOPOTENCIALCLIENTE, -1) AS IDLANCAMENTOPOTENCIALCLIENTE,
	                            P.IDPARCEIRO AS IDPARCEIRO,
	                            COALESCE(CLPC.STATUS, 1) AS STATUS,
	                            COALESCE(CLPC.DATAHORACADASTRO, NULL) AS DATAHORACADASTRO,
	                            COALESCE(CLPC.DATAHORAALTERACAO, NULL) AS DATAHORAALTERACAO,
	                            COALESCE(CLPC.IDUSUARIOCADASTRO, -1) AS IDUSUARIOCADASTRO,
	                            COALESCE(CLPC.IDUSUARIOALTERACAO, -1) AS IDUSUARIOALTERACAO
                            FROM (SELECT " + this.GetStringPersistableAttributes(null) + @" FROM CLIENTELANCAMENTOPOTENCIALCLIENTE 
                                WHERE IDLANCAMENTOPOTENCIALCLIENTE =  @IDLANCAMENTOPOTENCIALCLIENTE) CLPC
                            RIGHT JOIN PARCEIROS P ON (CLPC.IDPARCEIRO = P.IDPARCEIRO)
                            WHERE (@IDPARCEIRO = -1 OR P.IDPARCEIRO = @IDPARCEIRO)
                            " + sAdicionalStatus;
                }

                // Both SQL texts use the same parameter names, so they are bound once after the
                // branch is chosen.
                oSQL.ParamByName["IDLANCAMENTOPOTENCIALCLIENTE"] = IDLancamentoPotencialCliente;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                // STATUS is bound even when no status filter was added, and the enum is sent as
                // its integer value.
                oSQL.ParamByName["STATUS"] = (int)Status;
                return oSQL.Open<ClienteLancamentoPotencialCliente>();
            }
        }

        /// <summary>
        /// Método responsável por salvar alterações feitas e novas entidades no Banco de Dados
        /// </summary>
        /// <param name="ClienteLancamentoPotencialCliente">Entidade que poderá ser alterada no Banco de Dados</param>
        public void Salvar(ClienteLancamentoPotencialCliente ClienteLancamentoPotencialCliente)
        {
            this.SaveChanges(ClienteLancamentoPotencialCliente);
        }

        /// <summary>
        /// Método responsável por salvar alterações feitas e novas entidades no Banco de Dados
        /// </summary>
        /// <param name="ClienteLancamentoPotencialCliente">Entidade que poderá ser alterada no Banco de Dados</param>
        public async Task SalvarAsync(ClienteLancamentoPotencialCliente ClienteLancamentoPotencialCliente)
        {
            await this.SaveChangesAsync(ClienteLancamentoPotencialCliente);

            return;
        }
    }
}
