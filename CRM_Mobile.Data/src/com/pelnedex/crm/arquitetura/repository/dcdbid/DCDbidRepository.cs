using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.dcdbid;
using com.pelnedex.crm.contracts.dcdbid;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.dcdbid
{
    /// <summary>
    /// Implementação da interface que possui os métodos que fazem acesso ao banco de dados SQLITE.
    /// </summary>
    public class DCDbidRepository : Repository<DCDbid>, IDCDbidRepository
    {
        /// <summary>
        /// Single shared instance, created on the first read of Instance and reused by every caller
        /// afterwards.
        /// </summary>
        static DCDbidRepository _Instance;

        /// <summary>
        /// Propriedade que retorna uma instancia unica da classe
        /// </summary>
        public static DCDbidRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new DCDbidRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Insere o registro na tabela DCDBID
        /// </summary>
        /// <param name="dbid">Parâmetro DBID</param>
        /// <param name="lastClientLog">Parâmetro lastclientlog</param>
        /// <param name="lastServerLog">Parâmetro lastserverlog</param>
        /// <param name="idUsuario">Parâmetro idusuario</param>
        public void insertDbid(Decimal dbid, Decimal lastClientLog, Decimal lastServerLog, Int64 idUsuario)
        {
            this.Insert("DCDBID",
                new string[] { 
                                 "DBID"
                                ,"LASTCLIENTLOG"
                                ,"LASTSERVERLOG"
                                ,"IDUSUARIO"
                             },
             new Object[] { 
                            dbid,
                            lastClientLog,
                            lastServerLog,
                            idUsuario });
        }

        /// <summary>
        /// Metodo que retorna o DBID
        /// </summary>
        /// <returns>DBID</returns>
        public long? findDbid()
        {
            // There is no ORDER BY, so if DCDBID ever holds more than one row, which row's DBID
            // comes back is not fixed. An empty table gives null.
            List<DCDbid> dbidlist = this.Select<DCDbid>("SELECT DBID FROM DCDBID", new Object[] { });

            if (dbidlist != null && dbidlist.Count > 0)
            {
                return dbidlist.FirstOrDefault().dbId;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Metodo que retorna o LASTCLIENTLOG
        /// </summary>
        /// <returns>LASTCLIENTLOG</returns>
        public long findLastClientLog()
        {
            List<DCDbid> clientlog = this.Select<DCDbid>("SELECT LASTCLIENTLOG FROM DCDBID", new Object[] { });

            if (clientlog != null && clientlog.Count > 0)
            {
                // A NULL column and an empty table both give 0, so callers cannot tell them apart.
                return clientlog.FirstOrDefault().lastClientLog ?? 0;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Metodo que retorna o LASTSERVERLOG
        /// </summary>
        /// <returns>LASTSERVERLOG</returns>
        public long findLastServerLog()
        {
            List<DCDbid> serverLog = this.Select<DCDbid>("SELECT LASTSERVERLOG FROM DCDBID", new Object[] { });

            if (serverLog != null && serverLog.Count > 0)
            {
                return serverLog.FirstOrDefault().lastServerLog ?? 0;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Metodo que retorna o primeiro fim última transmissao
        /// </summary>
        /// <returns>Data do fim da última transmissão</returns>
        public DateTime findFimUltimaTransmissao()
        {
            // Only rows with the finalised flag set to 1 count. Until a transmission is finalised,
            // this returns the 1901-01-01 fallback.
            List<DCDbid> fimUltimaTransmisao = this.Select<DCDbid>("SELECT fimultimatransmissao FROM DCDBID where transmisaofinalizada = 1", new Object[] { });

            if (fimUltimaTransmisao != null && fimUltimaTransmisao.Count > 0)
            {
                return Convert.ToDateTime(fimUltimaTransmisao.FirstOrDefault().fimultimatransmissao ?? Convert.ToDateTime("1901-01-01"));
            }
            else
            {
                return Convert.ToDateTime("1901-01-01");
            }
        }

        /// <summary>
        /// Metodo que retorna o primeiro FIMULTIMATRANSMISSAOBASE válido diferente de null, ordenado descrecente pela data
        /// Se não existir então retorna a data mínima 01/01/1901
        /// </summary>
        /// <returns>Data do fim da última transmissão</returns>
        public DateTime findFimUltimaTransmissaBase()
        {
            // The descending order with limit 1 picks the latest non-null date. The fallback below
            // applies only when no row has one.
            List<DCDbid> fimUltimaTransmisao = this.Select<DCDbid>("SELECT fimultimatransmissaobase FROM DCDBID where fimultimatransmissaobase is not null order by fimultimatransmissaobase desc limit 1", new Object[] { });

            if (fimUltimaTransmisao != null && fimUltimaTransmisao.Count > 0)
            {
                return Convert.ToDateTime(fimUltimaTransmisao.FirstOrDefault().fimultimatransmissaobase ?? Convert.ToDateTime("1901-01-01"));
            }
            else
            {
                return Convert.ToDateTime("1901-01-01");
            }
        }

        /// <summary>
        /// Metodo que atualiza o last client log com o valor passado por parametro
        /// </summary>
        /// <param name="lastClientLog">Valor a ser atualizado</param>
        public void updateLastClientLog(Decimal lastClientLog)
        {
            // There is no WHERE clause, so every row in DCDBID receives the value. The same holds
            // for the other updates in this class.
            this.Execute("UPDATE DCDBID SET LASTCLIENTLOG = ?", lastClientLog);
        }

        /// <summary>
        /// Metodo que atualiza o last server log com o valor passado por parametro
        /// </summary>
        /// <param name="lastServerLog">Valor a ser atualizado</param>
        public void updateLastServerLog(Decimal lastServerLog)
        {
            this.Execute("UPDATE DCDBID SET LASTSERVERLOG = ?", lastServerLog);
        }

        /// <summary>
        /// Metodo que muda a transmissao para finalizada
        /// </summary>
        public void updateTrasmisacaoFinalizada(Boolean novaBase = false, bool keys = true)
        {
            // With novaBase true nothing is done, and the keys call below is skipped too.
            if (!novaBase)
            {
                // A NULL flag does not satisfy "<> 1", so only rows holding some other value lead
                // to the update.
                List<DCDbid> finalizada = this.Select<DCDbid>("SELECT TRANSMISAOFINALIZADA FROM DCDBID WHERE TRANSMISAOFINALIZADA <> 1");

                if (finalizada != null && finalizada.Count > 0)
                {
                    // The update is skipped when every row is already finalised, which avoids a
                    // needless write.
                    this.Execute("UPDATE DCDBID SET TRANSMISAOFINALIZADA = ?", 1);
                }
                    
                // Runs on every call with novaBase false, whether or not the flag was updated.
                DCUtils.GetSQLite_foreign_keys(keys);
            }
        }

        /// <summary>
        /// Metodo que atualiza o FIMULTIMATRANSMISSAOBASE com a data e hora atual
        /// </summary>
        public void updateFimUltimaTransmissaoBase()
        {
            // Writes the value of Contexto.Instance.DataHoraAtual into every row.
            // findFimUltimaTransmissaBase reads it back as the latest non-null date.
            this.Execute("UPDATE DCDBID SET FIMULTIMATRANSMISSAOBASE = ?", Contexto.Instance.DataHoraAtual);
        }

        /// <summary>
        /// Metodo que limpa SEQUENCIA, INICIOATUAL e FINALATUAL da tabela DRALATRA
        /// </summary>
        public void updateSolicitarFaixa()
        {
            // new Object[3] holds three nulls, so SEQUENCIA, INICIOATUAL and FINALATUAL become
            // NULL in every DRALATRA row.
            this.Execute("UPDATE DRALATRA SET SEQUENCIA = ?, INICIOATUAL = ?, FINALATUAL = ?", new Object[3]);
        }
    }
}
