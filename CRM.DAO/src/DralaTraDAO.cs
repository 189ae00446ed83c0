/*
 * Produces new keys and codes for records in a PostgreSQL database. In the Web context a key comes
 * from NEXTVAL on a sequence, by default named "ID" plus the table name. In the Smart context keys
 * come from the DRALATRA row, which holds a current range and an optional queued next range. Other
 * helpers compute MAX+1 codes, create sequences that start past existing keys, and keep a list of
 * existing sequence names. That list is shared through the transaction when there is one.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.contexto;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class DralaTraDAO : AbstractDAO<DralaTra>
    {
        /// <summary>
        /// Cache of existing sequence names, uppercased when loaded from pg_class; replaced by the
        /// transaction's list whenever a transaction is present.
        /// </summary>
        public List<string> HashSequencesPGLocal = new List<string>();
        public DralaTraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(
            TransactionDB, Controller)
        {
        }

        internal DralaTra GetSequenceSmart()
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL = @"SELECT SEQUENCIA, 
                                    INICIOATUAL, 
                                    FINALATUAL, 
                                    INICIOPROX, 
                                    FINALPROX, 
                                    ULTIMASEQUENCIA 
                               FROM DRALATRA";

                return qry.OpenFirstOrDefault<DralaTra>();
            }
        }

        /// <summary>
        /// The UPDATE has no WHERE clause, so every DRALATRA row gets these bounds; ULTIMASEQUENCIA
        /// is read by GetSequenceSmart but never written here.
        /// </summary>
        public void UpdateSequenceSmart(DralaTra DralaTra)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, false))
            {
                qry.SQL = @"UPDATE DRALATRA 
                                SET SEQUENCIA = @SEQUENCIA, 
                                    INICIOATUAL = @INICIOATUAL, 
                                    FINALATUAL = @FINALATUAL, 
                                    INICIOPROX = @INICIOPROX, 
                                    FINALPROX = @FINALPROX";

                qry.ParamByName["SEQUENCIA"] = DralaTra.Sequencia;
                qry.ParamByName["INICIOATUAL"] = DralaTra.InicioAtual;
                qry.ParamByName["FINALATUAL"] = DralaTra.FinalAtual;
                // A null next bound is sent as a null value, like the other bounds.
                qry.ParamByName["INICIOPROX"] = DralaTra.InicioProx;
                qry.ParamByName["FINALPROX"] = DralaTra.FinalProx;
                qry.ExecSQL();
            }
        }

        /// <summary>
        /// The name is uppercased and trimmed and Next becomes START, e.g. (" idcliente", 42) gives
        /// CREATE SEQUENCE IDCLIENTE ... START 42.
        /// </summary>
        private string GetCreateSequence(string Name, decimal Next = (decimal) 1.0)
        {
            return string.Format(@"CREATE SEQUENCE {0}
                        INCREMENT 1
                        MINVALUE 1
                        MAXVALUE 9223372036854775807
                        START {1}
                        CACHE 1", Name.ToUpper().Trim(), Next);
        }

        private string GetMaxStatement(string Table, string Field)
        {
            // MAX over an empty table is NULL, so COALESCE yields 1; otherwise the result is the
            // highest value plus one.
            return "SELECT COALESCE(MAX(" + Field + ") + 1, 1) AS CHAVELONG FROM " + Table;
        }

        /// <summary>
        /// The name is compared as given against uppercased names, so a lowercase argument does not
        /// match a sequence loaded from pg_class.
        /// </summary>
        internal bool SequenceExists(string Sequence)
        {
            HashSequencesPGLocal = TransactionDB?.HashSequencesPG ?? HashSequencesPGLocal;
            // The list is loaded only while it is empty; with no sequences in the database the
            // query runs again on every call.
            if (HashSequencesPGLocal.Count == 0)
            {
                using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
                {
                    // RELKIND 'S' restricts pg_class to sequences.
                    qry.SQL =
                        "SELECT UPPER(RELNAME) AS CHAVESTRING FROM PG_CLASS WHERE RELKIND = 'S'";
                    qry.Open<EntidadeGenerica>()
                        .ForEach(x => HashSequencesPGLocal.Add(x.ChaveString));
                    // Stored on the transaction so later calls with the same transaction reuse the
                    // loaded names.
                    if (TransactionDB != null)
                        TransactionDB.HashSequencesPG = HashSequencesPGLocal;
                }
            }

            return HashSequencesPGLocal.Contains(Sequence);
        }

        /// <summary>
        /// Always returns at least 1: an empty table, a value below 1, or any query error such as
        /// an unknown table or column all give 1.
        /// </summary>
        public long GetMaxID(string Table, string Field)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                try
                {
                    qry.SQL = GetMaxStatement(Table, Field);
                    EntidadeGenerica rec = qry.OpenFirstOrDefault<EntidadeGenerica>();
                    if (rec == null || rec.ChaveLong < 1)
                        return 1;
                    return rec.ChaveLong;
                }
                catch
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Only rows whose field text is all digits count, e.g. codes "7", "12", "X3" give 13; an
        /// empty match gives 1, and any error gives 0.
        /// </summary>
        public long GetProxCodigoL(string Tabela, string Campo = "CODIGO")
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                try
                {
                    qry.SQL = string.Format("SELECT COALESCE(MAX({0}::NUMERIC), 0) + 1 AS CHAVE FROM {1} WHERE {0}::TEXT SIMILAR TO '[0-9]+'", Campo, Tabela);

                    return Convert.ToInt64(qry.Open<EntidadeGenerica>()[0].Chave);
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Same query as GetProxCodigoL; a result too large for an int makes Convert.ToInt32 throw,
        /// and that is caught and returns 0.
        /// </summary>
        public int GetProxCodigo(string Tabela, string Campo = "CODIGO")
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                try
                {
                    qry.SQL = string.Format("SELECT COALESCE(MAX({0}::NUMERIC), 0) + 1 AS CHAVE FROM {1} WHERE {0}::TEXT SIMILAR TO '[0-9]+'", Campo, Tabela);
                    return Convert.ToInt32(qry.Open<EntidadeGenerica>()[0].Chave);
                }
                catch
                {
                    return 0;
                }
            }
        }

        internal void CreateSequence(string Campo, string Tabela, decimal? ValorInicial)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Without an initial value the sequence starts at MAX(Campo)+1 of the table, so
                // keys already stored are not handed out again.
                if (!ValorInicial.HasValue)
                    qry.SQL = GetCreateSequence(Campo, GetMaxID(Tabela, Campo));
                else
                    qry.SQL = GetCreateSequence(Campo, ValorInicial.Value);
                qry.CreateSequence();
                // Records the new name in whichever cache SequenceExists reads, so the next check
                // finds it without reloading.
                if (TransactionDB != null)
                    TransactionDB.HashSequencesPG.Add(Campo);
                else
                    HashSequencesPGLocal.Add(Campo);
            }
        }

        internal long GetNextVal(string Campo)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL = "SELECT NEXTVAL('" + Campo + "') AS CHAVE";
                return Convert.ToInt64(qry.OpenFirstOrDefault<EntidadeGenerica>().Chave);
            }
        }

        public long GetNextID(string tabela, string campo = null)
        {
            switch (Contexto.Instance.Tipo)
            {
                case TipoContexto.Web:
                    // The default sequence name is "ID" plus the table, e.g. "CLIENTE" gives
                    // "IDCLIENTE".
                    return GetNextVal(campo ?? "ID" + tabela);

                case TipoContexto.Smart:
                    DralaTra DralaTra = GetSequenceSmart();

                    int newId;
                    // With no current range, the queued range is promoted. For example, with
                    // InicioProx 1000 and FinalProx 1999, the current range becomes 1000..1999,
                    // the next range is cleared, Sequencia 999 is stored and 1000 is returned.
                    if (DralaTra.InicioAtual == null)
                    {
                        DralaTra.Sequencia = DralaTra.InicioProx;
                        DralaTra.Sequencia -= 1;
                        DralaTra.InicioAtual = DralaTra.InicioProx;
                        DralaTra.FinalAtual = DralaTra.FinalProx;
                        DralaTra.InicioProx = null;
                        DralaTra.FinalProx = null;
                        UpdateSequenceSmart(DralaTra);
                        newId = DralaTra.Sequencia.Value + 1;
                    }
                    else if (DralaTra.Sequencia > DralaTra.FinalAtual)
                    {
                        DralaTra.Sequencia -= 1;
                        UpdateSequenceSmart(DralaTra);
                        newId = DralaTra.Sequencia.Value + 1;
                    }
                    else if (DralaTra.InicioProx != null)
                    {
                        DralaTra.Sequencia = DralaTra.InicioProx;
                        DralaTra.Sequencia -= 1;
                        DralaTra.InicioAtual = DralaTra.InicioProx;
                        DralaTra.FinalAtual = DralaTra.FinalProx;
                        DralaTra.InicioProx = null;
                        DralaTra.FinalProx = null;
                        UpdateSequenceSmart(DralaTra);
                        newId = DralaTra.Sequencia.Value + 1;
                    }
                    else
                    {
                        // 0 tells the caller no key could be assigned.
                        newId = 0;
                    }

                    return newId;
            }
            // Context types other than Web and Smart get 0.
            return 0;
        }
    }
}
