using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.dcdatabaselog;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts.dcdatabaselog;

namespace com.pelnedex.crm.arquitetura.repository.dcdatabaselog
{
    public class DCDataBaseLogRepository : Repository<DCDataBaseLog>, IDCDataBaseLogRepository
    {
        static DCDataBaseLogRepository _Instance;

        /// <summary>
        /// Propriedade que retorna uma instancia unica da classe
        /// </summary>
        public static DCDataBaseLogRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new DCDataBaseLogRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Deleta os registros da tabela DCDATABASELOG com o parametro syncId menores 
        /// ou iguais ao passado por parâmetro
        /// </summary>
        /// <param name="syncId">ID de sincronização com o servidor</param>
        public int deleteDCDataBaseLog(decimal syncId)
        {
            // The bound is inclusive: a call with 15 also removes the row whose SYNCID is 15.
            // Returns the number of rows deleted.
            return this.Execute("DELETE FROM DCDATABASELOG WHERE SYNCID <= ?", new Object[] { syncId });            
        }

        /// <summary>
        /// Deleta os registros da tabela DCDATABASELOG
        /// </summary>
        public int deleteAll()
        {
            return this.Execute("DELETE FROM DCDATABASELOG", new Object[] { });
        }        

        /// <summary>
        /// Método que busca os registros de log da tabela DCDATABASELOG
        /// com SYNCID entre os valores passados por parâmetro
        /// </summary>
        /// <param name="lastClientC">Ultimo log enviado para o servidor</param>
        /// <param name="syncid">Limite superior do SYNCID</param>
        public List<DCDataBaseLog> findDCDataBaseLog(decimal lastClientC, decimal syncid)
        {
            Object[] parametros = new Object[2] { lastClientC, syncid };
            // Both bounds are exclusive. With lastClientC 10 and syncid 15, only rows 11 to 14
            // come back.
            return this.Select<DCDataBaseLog>("SELECT SYNCID, LOG FROM DCDATABASELOG WHERE SYNCID > ? AND SYNCID < ? ", parametros);
        }

        public Boolean temLog()
        {
            // True as soon as the table holds at least one row.
            return this.ExecuteScalar<int>("select count(1) FROM DCDATABASELOG", new Object[] { }) > 0;
        }

        /// <summary>
        /// Metodo que busca todos os logs da tabela DCDATABASELOG
        /// </summary>
        /// <returns>Lista de logs</returns>
        public List<DCDataBaseLog> findAll()
        {
            Object[] parametros = new Object[] { };
            return this.Select<DCDataBaseLog>("SELECT LOG, SYNCID, DBID FROM DCDATABASELOG", parametros);
        }

        /// <summary>
        /// Metodo que atualiza o SYNCID dos logs com o valor novo passado por parametro
        /// </summary>
        /// <param name="syncid">Valor para ser comparado no where</param>
        /// <param name="syncidnovo">Novo valor do SYNCID</param>
        public void updateSyncid(Decimal syncid, Decimal syncidnovo)
        {
            // The order follows the placeholders: the new value fills SET and the old one fills
            // the WHERE.
            Object[] parametros = new Object[] { syncidnovo, syncid };
            this.Execute("UPDATE DCDATABASELOG SET SYNCID = ? WHERE SYNCID = ?", parametros);
        }

        public void MigraToTemp()
        {
            Object[] parametros = new Object[] { };
            // Copies only SYNCID and LOG, leaving DBID out. Fails if DCDATABASELOG_TMP already
            // exists, so DropTemp must run before this is called again.
            this.Execute("CREATE TABLE DCDATABASELOG_TMP AS SELECT SYNCID, LOG FROM DCDATABASELOG", parametros);
        }

        public void DropTemp()
        {
            Object[] parametros = new Object[] { };
            // Fails if DCDATABASELOG_TMP does not exist.
            this.Execute("DROP TABLE DCDATABASELOG_TMP", parametros);
        }
    }
}
