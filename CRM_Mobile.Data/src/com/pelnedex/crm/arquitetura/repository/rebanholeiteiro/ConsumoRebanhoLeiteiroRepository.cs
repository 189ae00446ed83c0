/*
 * Lists, fetches and deletes dairy herd consumption rows in CONSUMOREBANHOLEITEIRO through the
 * inherited generic repository, using one lazily created shared instance. Each row carries the
 * maintenance and milk production columns plus CODIGO. Listing and lookup by ID select the same
 * column set, so both fill the same fields of the returned objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.arquitetura.repository.rebanholeiteiro
{
    public class ConsumoRebanhoLeiteiroRepository : Repository<ConsumoRebanhoLeiteiro>, IRepository<ConsumoRebanhoLeiteiro>
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static ConsumoRebanhoLeiteiroRepository _Instance;

        public static ConsumoRebanhoLeiteiroRepository Instance
        {
            get
            {
                // The repository is created on the first access and reused afterwards, so every
                // caller works with the same object.
                if (_Instance == null)
                {
                    _Instance = new ConsumoRebanhoLeiteiroRepository();
                }

                return ConsumoRebanhoLeiteiroRepository._Instance;
            }
        }

        /// <summary>
        /// Reports success only when Delete returns exactly 1. A result of 0, as when no row has
        /// that ID, or any other count gives false.
        /// </summary>
        public bool Excluir(long IDConsumoRebanhoLeiteiro)
        {
            return this.Delete("CONSUMOREBANHOLEITEIRO", IDConsumoRebanhoLeiteiro) == 1;
        }

        public List<ConsumoRebanhoLeiteiro> Select()
        {
            // There is no WHERE or ORDER BY, so every row comes back in whatever order the
            // database returns.
            return this.Select<ConsumoRebanhoLeiteiro>(@"SELECT IDCONSUMOREBANHOLEITEIRO, 
                                                           MANUTENCAOMATERIASECA, 
                                                           MANUTENCAOPROTEINABRUTA, 
                                                           MANUTENCAONUTDIGTOTAIS, 
                                                           PRODLEITEMATERIASECA, 
                                                           PRODLEITEPROTEINABRUTA, 
                                                           PRODLEITENUTDIGTOTAIS, 
                                                           CODIGO 
                                                      FROM CONSUMOREBANHOLEITEIRO");
                                                      
        }

        public ConsumoRebanhoLeiteiro GetPorID(Int64 IDConsumoRebanhoLeiteiro)
        {
            // FirstOrDefault gives null when no row has the requested ID, and the first row if
            // more than one matches.
            return Select<ConsumoRebanhoLeiteiro>(@"SELECT IDCONSUMOREBANHOLEITEIRO, 
                                                           MANUTENCAOMATERIASECA, 
                                                           MANUTENCAOPROTEINABRUTA, 
                                                           MANUTENCAONUTDIGTOTAIS, 
                                                           PRODLEITEMATERIASECA, 
                                                           PRODLEITEPROTEINABRUTA, 
                                                           PRODLEITENUTDIGTOTAIS, 
                                                           CODIGO 
                                                      FROM CONSUMOREBANHOLEITEIRO 
                                                     WHERE IDCONSUMOREBANHOLEITEIRO = ?", IDConsumoRebanhoLeiteiro).FirstOrDefault();
        }
    }
}
