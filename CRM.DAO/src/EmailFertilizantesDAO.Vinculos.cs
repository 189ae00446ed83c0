using CRM.Entidades.entidades;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Objeto para acesso a dados da entidade EmailFertilizantesEmailDAO
    /// </summary>
    public class EmailFertilizantesEmailDAO : AbstractDAO<CRM.Entidades.entidades.EmailFertilizantesEmail>
    {
        /// <summary>
        /// Every query below is created from this TransactionDB, so DAOs built with the same one
        /// run their reads on it.
        /// </summary>
        public EmailFertilizantesEmailDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Obtem a lista de EmailFertilizantesEmails por chave EmailFertilizantes
        /// </summary>
        public List<CRM.Entidades.entidades.EmailFertilizantesEmail> GetListByIDEmailFertilizantes(Int64 IDEmailFertilizantes)
        {
            // The query is disposed when the block ends, and the list is returned from inside the
            // block so it is fully read first.
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The select list comes from GetStringPersistableAttributes, so it follows the
                // entity mapping rather than this text.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM EMAILFERTILIZANTESEMAIL
                               WHERE IDEMAILFERTILIZANTES = @IDEMAILFERTILIZANTES";
                // The parent ID is bound as a parameter. Every row of that parent is returned, in
                // no set order, since there is no ORDER BY.
                oSQL.ParamByName["IDEMAILFERTILIZANTES"] = IDEmailFertilizantes;
                return oSQL.Open<EmailFertilizantesEmail>();
            }
        }

        /// <summary>
        /// Obtem a lista de EmailFertilizantesEmails por chave EmailFertilizantes
        /// </summary>
        public async Task<List<EmailFertilizantesEmail>> GetListByIDEmailFertilizantesAsync(Int64 IDEmailFertilizantes)
        {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same SQL as the synchronous method; change both together.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM EMAILFERTILIZANTESEMAIL
                               WHERE IDEMAILFERTILIZANTES = @IDEMAILFERTILIZANTES";
                oSQL.ParamByName["IDEMAILFERTILIZANTES"] = IDEmailFertilizantes;
                // Awaiting inside the using keeps oSQL alive until the rows are read. Returning
                // the task without await would dispose the query first.
                return await oSQL.OpenAsync<EmailFertilizantesEmail>();
            }
        }

        /// <summary>
        /// Salva EmailFertilizantesEmail no banco de dados
        /// </summary>
        public void Salvar(CRM.Entidades.entidades.EmailFertilizantesEmail EmailFertilizantesEmail)
        {
            SaveChanges(EmailFertilizantesEmail);
        }

        /// <summary>
        /// Salva EmailFertilizantesEmail no banco de dados
        /// </summary>
        public async System.Threading.Tasks.Task SalvarAsync(CRM.Entidades.entidades.EmailFertilizantesEmail EmailFertilizantesEmail)
        {
            await SaveChangesAsync(EmailFertilizantesEmail);
        }


        /// <summary>
        /// Exclui EmailFertilizantesEmail do banco de dados
        /// </summary>
        public void Excluir(Int64 IDEmailFertilizantesEmail)
        {
            // The argument is this row's own key, not IDEmailFertilizantes. Clearing a whole setup
            // means listing its rows and removing each one.
            Remove(IDEmailFertilizantesEmail);
        }
    }

    /// <summary>
    /// Objeto para acesso a dados da entidade EmailFertilizantesRegionalDAO
    /// </summary>
    public class EmailFertilizantesRegionalDAO : AbstractDAO<CRM.Entidades.entidades.EmailFertilizantesRegional>
    {
        /// <summary>
        /// Same shape as EmailFertilizantesEmailDAO. The regional rows of one setup are tied to it
        /// by IDEMAILFERTILIZANTES.
        /// </summary>
        public EmailFertilizantesRegionalDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB: TransactionDB, Controller: Controller)
        {
        }

        /// <summary>
        /// Obtem a lista de EmailFertilizantesRegionals por chave EmailFertilizantes
        /// </summary>
        public List<CRM.Entidades.entidades.EmailFertilizantesRegional> GetListByIDEmailFertilizantes(Int64 IDEmailFertilizantes)
        {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No ORDER BY, so callers must not rely on row order.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM EMAILFERTILIZANTESREGIONAL
                               WHERE IDEMAILFERTILIZANTES = @IDEMAILFERTILIZANTES";
                oSQL.ParamByName["IDEMAILFERTILIZANTES"] = IDEmailFertilizantes;
                return oSQL.Open<EmailFertilizantesRegional>();
            }
        }

        /// <summary>
        /// Obtem a lista de EmailFertilizantesRegionals por chave EmailFertilizantes
        /// </summary>
        public async Task<List<EmailFertilizantesRegional>> GetListByIDEmailFertilizantesAsync(Int64 IDEmailFertilizantes)
        {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Keep in step with the synchronous query above.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM EMAILFERTILIZANTESREGIONAL
                               WHERE IDEMAILFERTILIZANTES = @IDEMAILFERTILIZANTES";
                oSQL.ParamByName["IDEMAILFERTILIZANTES"] = IDEmailFertilizantes;
                return await oSQL.OpenAsync<EmailFertilizantesRegional>();
            }
        }


        /// <summary>
        /// Salva EmailFertilizantesRegional no banco de dados
        /// </summary>
        public void Salvar(CRM.Entidades.entidades.EmailFertilizantesRegional EmailFertilizantesRegional)
        {
            SaveChanges(EmailFertilizantesRegional);
        }

        /// <summary>
        /// Salva EmailFertilizantesRegional no banco de dados
        /// </summary>
        public async System.Threading.Tasks.Task SalvarAsync(CRM.Entidades.entidades.EmailFertilizantesRegional EmailFertilizantesRegional)
        {
            await SaveChangesAsync(EmailFertilizantesRegional);
        }


        /// <summary>
        /// Exclui EmailFertilizantesRegional do banco de dados
        /// </summary>
        public void Excluir(Int64 IDEmailFertilizantesRegional)
        {
            // Takes the regional row's own key, not the parent IDEmailFertilizantes.
            Remove(IDEmailFertilizantesRegional);
        }
    }

    /// <summary>
    /// Objeto para acesso a dados da entidade EmailFertilizantesUsuarioDAO
    /// </summary>
    public class EmailFertilizantesUsuarioDAO : AbstractDAO<CRM.Entidades.entidades.EmailFertilizantesUsuario>
    {
        /// <summary>
        /// Third child table of the same setup, next to the e-mail and regional rows, and filtered
        /// by the same parent key.
        /// </summary>
        public EmailFertilizantesUsuarioDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB: TransactionDB, Controller: Controller)
        {
        }

        /// <summary>
        /// Obtem a lista de EmailFertilizantesUsuarios por chave EmailFertilizantes
        /// </summary>
        public List<CRM.Entidades.entidades.EmailFertilizantesUsuario> GetListByIDEmailFertilizantes(Int64 IDEmailFertilizantes)
        {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM EMAILFERTILIZANTESUSUARIO
                               WHERE IDEMAILFERTILIZANTES = @IDEMAILFERTILIZANTES";
                oSQL.ParamByName["IDEMAILFERTILIZANTES"] = IDEmailFertilizantes;
                return oSQL.Open<EmailFertilizantesUsuario>();
            }
        }

        /// <summary>
        /// Obtem a lista de EmailFertilizantesUsuarios por chave EmailFertilizantes
        /// </summary>
        public async Task<List<EmailFertilizantesUsuario>> GetListByIDEmailFertilizantesAsync(Int64 IDEmailFertilizantes)
        {
            using (CRM.DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM EMAILFERTILIZANTESUSUARIO
                               WHERE IDEMAILFERTILIZANTES = @IDEMAILFERTILIZANTES";
                oSQL.ParamByName["IDEMAILFERTILIZANTES"] = IDEmailFertilizantes;
                // The await stays inside the using so the query outlives the read.
                return await oSQL.OpenAsync<EmailFertilizantesUsuario>();
            }
        }

        /// <summary>
        /// Salva EmailFertilizantesUsuario no banco de dados
        /// </summary>
        public void Salvar(CRM.Entidades.entidades.EmailFertilizantesUsuario EmailFertilizantesUsuario)
        {
            SaveChanges(EmailFertilizantesUsuario);
        }

        /// <summary>
        /// Salva EmailFertilizantesUsuario no banco de dados
        /// </summary>
        public async System.Threading.Tasks.Task SalvarAsync(CRM.Entidades.entidades.EmailFertilizantesUsuario EmailFertilizantesUsuario)
        {
            await SaveChangesAsync(EmailFertilizantesUsuario);
        }

        /// <summary>
        /// Exclui EmailFertilizantesUsuario do banco de dados
        /// </summary>
        public void Excluir(Int64 IDEmailFertilizantesUsuario)
        {
            // Takes the user row's own key, not the parent IDEmailFertilizantes.
            Remove(IDEmailFertilizantesUsuario);
        }
    }

}
