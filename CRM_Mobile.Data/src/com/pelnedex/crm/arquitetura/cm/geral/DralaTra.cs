/*
 * Hands out new record ids from ranges held in a sequence record fetched through the architecture
 * repository. Ids are taken counting down from a range's start toward its end: getNextID uses the
 * current range while its sequence has not passed the end, otherwise the next range, steps down
 * past ids the repository reports, checks the result against the range and passes it to
 * updateDralaTra and AnalisaIdRepository. When no usable range remains it shows a message asking
 * for a new sync and returns 0. The other members read fields of the same record or forward code
 * lookups to the repository.
 */
using System;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using com.pelnedex.crm.arquitetura.repository.sincronizacao;
using com.pelnedex.crm.contracts.arquitetura;
using com.pelnedex.crm.domain.dralatra;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public class DralaTra
    {
        private static DralaTra me;
        private IArquiteturaRepository arquiteturaDao;
        private AnalisaIdRepository AnalisaIdRepositoryAnalisaIdRepositoryDao = AnalisaIdRepository.Instance;


        public DralaTra()
        {
            arquiteturaDao = ArquiteturaRepository.Instance;
        }

        /// <summary>
        /// Fetches the record from the repository on each call; nothing is cached here.
        /// </summary>
        public com.pelnedex.crm.domain.dralatra.DralaTra getSequence()
        {
            return arquiteturaDao.findSequence();
        }

        private bool validaFaixaSequencia(Int64 nextId, Int64? faixaInicio, Int64? faixaFim)
        {
            // True only when the id lies in a descending range, start >= nextId >= end; e.g. start
            // 1000, end 900 accepts 950 and rejects 899. A null bound makes the lifted comparison
            // false, so the id is rejected.
            return nextId <= faixaInicio && nextId >= faixaFim;
        }

        public Int64 NextIdSequence(Int64 nextId, string tabela)
        {
            // Moves down from nextId while ValidaIdSequenceExist reports the id for this table,
            // then while ValidaIdSequenceTabelaExist reports it; e.g. 1000 and 999 reported gives
            // 998.
            var i = nextId;
            while (arquiteturaDao.ValidaIdSequenceExist(i, tabela))
                i = i - 1;

            while (arquiteturaDao.ValidaIdSequenceTabelaExist(i))
                i = i - 1;

            return i;
        }


        public Int64 getNextID(string tabela)
        {
            // Fetched outside the try, so a failure here is neither logged nor wrapped.
            var dbDralaTra = getSequence();

            var validaRangeDss = true;

            try
            {
                Int64 nextID;
                Int64? faixaInicio;
                Int64? faixaFim;
                // No current range, so ids start from the next range's beginning.
                if (dbDralaTra.inicioAtual.Equals(null))
                {
                    nextID = NextIdSequence(Convert.ToInt64(dbDralaTra.inicioProx), tabela);

                    // nextID - 1 is passed on as the following sequence value; e.g. nextID 998
                    // gives 997.
                    var value = nextID - 1;
                    faixaInicio = Convert.ToInt64(dbDralaTra.inicioProx);
                    faixaFim = Convert.ToInt64(dbDralaTra.finalProx);
                    if (validaFaixaSequencia(nextID, faixaInicio, faixaFim))
                    {
                        arquiteturaDao.updateDralaTra(value, faixaInicio, faixaFim);
                    }
                    else
                        validaRangeDss = false;

                }
                else if (Convert.ToDecimal(dbDralaTra.sequencia).CompareTo(Convert.ToDecimal(dbDralaTra.finalAtual)) >= 0)
                {
                    nextID = NextIdSequence(Convert.ToInt64(dbDralaTra.sequencia), tabela);
                    var value = nextID - 1;
                    faixaInicio = Convert.ToInt64(dbDralaTra.inicioAtual);
                    faixaFim = Convert.ToInt64(dbDralaTra.finalAtual);
                    if (validaFaixaSequencia(nextID, faixaInicio, faixaFim))
                    {
                        arquiteturaDao.updateDralaTra(value);
                    }
                    else
                        validaRangeDss = false;


                }
                else
                {
                    // Current range used up: switch to the next range only if its start has a
                    // nonzero value; otherwise fail with id 0.
                    if (!Convert.ToString(dbDralaTra.inicioProx).IsNullOrEmpty() && dbDralaTra.inicioProx.Value != 0)
                    {

                        nextID = NextIdSequence(Convert.ToInt64(dbDralaTra.inicioProx), tabela);
                        var value = (nextID - 1);
                        faixaInicio = Convert.ToInt64(dbDralaTra.inicioProx);
                        faixaFim = Convert.ToInt64(dbDralaTra.finalProx);
                        if (validaFaixaSequencia(nextID, faixaInicio, faixaFim))
                        {
                            arquiteturaDao.updateDralaTra(value, faixaInicio, faixaFim);
                        }
                        else
                        {
                            validaRangeDss = false;
                        }

                    }
                    else
                    {
                        validaRangeDss = false;
                        nextID = 0;
                    }
                }


                // On failure no id is recorded and 0 is returned, so callers must treat 0 as no
                // id.
                if (!validaRangeDss)
                {
                    DCUtils.MostraMensagem("Sequencia do ID fora da faixa. Favor realizar uma nova sincronização para receber uma nova faixa de IDs.", DCMessagePosition.CENTER);
                    nextID = 0;
                }
                else
                {
                    AnalisaIdRepositoryAnalisaIdRepositoryDao.InsereId(nextID, tabela);
                }

                return nextID;
            }
            catch (Exception Ex)
            {
                // Failures are logged, sent through DCUtils.EnviaInsights and rethrown with the
                // original message text appended.
                DCConsoleLog.Log("CATCH| getNextID(): " + Ex.Message);
                DCUtils.EnviaInsights(Ex, $"getNextID()");
                throw new Exception("Erro no método getNextID() da DralaTra." + Ex.Message);
            }
        }

        public decimal getProxCodigo(string tabela, string campo = "CODIGO")
        {
            var arquiteturaRepository = ArquiteturaRepository.Instance;
            // Forwards to the repository for the given table and field, the field defaulting to
            // CODIGO.
            return arquiteturaRepository.GetProxCodigo(tabela, campo);
        }

        public decimal? getInicioAtual()
        {
            long? inicio = getSequence().inicioAtual;
            return inicio == null ? (decimal?)null : inicio.Value;
        }

        public decimal? getUltimaSequencia()
        {
            var db_dralatra = getSequence();
            // Falls back to sequencia when ultimaSequencia is null.
            if (db_dralatra.ultimaSequencia == null)
            {
                return db_dralatra.sequencia;
            }
            long? ultimaSequencia = db_dralatra.ultimaSequencia;
            return ultimaSequencia == null ? (decimal?)null : ultimaSequencia.Value;
        }

        public decimal? getFinalAtual()
        {
            long? final_atual = getSequence().finalAtual;
            return final_atual == null ? (decimal?)null : final_atual.Value;
        }

        public static DralaTra getInstance()
        {
            // The constructor is public, so separate instances can also be made besides this
            // shared one.
            if (me == null)
                me = new DralaTra();
            return me;
        }
    }
}
