/*
 * Declares general database operations that are not tied to one entity. They cover log inserts
 * keyed by syncid and dbid, sync ID tracking, filial parameters and menu items, DralaTra sequence
 * values, and raw SQL execution.
 */
using com.pelnedex.crm.domain.dralatra;
using com.pelnedex.crm.domain.DCLOG;
using com.pelnedex.crm.domain.itemmenu;
using com.pelnedex.crm.domain.parametro;
using com.pelnedex.crm.domain.propertiestag;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.arquitetura
{
    /// <summary>
    /// Contrato com o banco para realizar ações gerais
    /// </summary>
    public interface IArquiteturaRepository
    {
        void insertDCDataBaseLog(byte[] log, decimal syncid, decimal dbid);

        void insertDCDataChanged(decimal syncid, long id, string tablename, decimal command, byte[] xml);

        void insertDCLog(JsLog jLog);

        long findMaxSyncID();

        List<Parametro> findParametrosDaFilial(long idFilial);

        List<Parametro> findParametroComplementarDaFilial(long idFilial);

        List<ItemMenu> findItemMenuWeb(long idFilial, long idUsuario);

        PropertiesTag findPropertiesTag(decimal dbid);

        DralaTra findSequence();

        bool ValidaIdSequenceExist(long IDSequence, string tablename);

        bool ValidaIdSequenceTabelaExist(long IDSequence);

        /// <summary>
        /// Takes sequencia plus nullable current and next start and end values, with the next pair
        /// defaulting to null. The overload below takes only sequencia.
        /// </summary>
        void updateDralaTra(decimal sequencia, decimal? inicioAtual, decimal? finalAtual, decimal? inicioProx = null, decimal? finalProx = null);

        void updateDralaTra(decimal sequencia);

        void updateSyncID(long syncid);

        /// <summary>
        /// Returns a List of T, which needs a parameterless constructor because of the new()
        /// constraint. Values are passed apart from the SQL text, together with an order string.
        /// </summary>
        List<T> SelectSql<T>(string sql, object[] values, string order) where T : new();

        string ExecuteSql(string sql, object[] values = null);

        void insertDCLogError(decimal syncid, decimal dbid, string erro, string xml);
    }
}
