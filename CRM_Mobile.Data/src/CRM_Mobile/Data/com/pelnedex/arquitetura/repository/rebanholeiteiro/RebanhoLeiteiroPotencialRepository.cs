/*
 * Saves and reads the potential row in REBANHOLEITEIROPOTENCIAL that belongs to a REBANHOLEITEIRO
 * record. Salvar uses -1 to mark a new record: it draws an ID from DralaTra under the key
 * REBANHOLEITEIRO and inserts. Any other ID updates the technology level, potential, total
 * potential and artificial-insemination flag. BuscarPorIDRebanhoLeiteiro, visible only inside the
 * assembly, fetches the row by herd ID. The class is partial and also implements IRepository for
 * this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanholeiteiro;
using CRM_Mobile.Domain;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanholeiteiro
{
    /// <summary>
    /// Classe de repositorio de dados da tabela 'REBANHOLEITEIROPOTENCIAL'
    /// </summary>
    public partial class RebanhoLeiteiroPotencialRepository : global::com.pelnedex.crm.arquitetura.repository.Repository, global::com.pelnedex.crm.contracts.IRepository<RebanhoLeiteiroPotencial>
    {
        private static RebanhoLeiteiroPotencialRepository _Instance;

        /// <summary>
        /// Instancia do repository
        /// </summary>
        public static RebanhoLeiteiroPotencialRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new RebanhoLeiteiroPotencialRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns true only when exactly one row is affected, so zero rows and more than one row
        /// both report false.
        /// </summary>
        public bool Salvar(RebanhoLeiteiroPotencial rebanhoLeiteiroPotencial)
        {
            global::com.pelnedex.crm.utils.enuns.DCTipoOperacao DCTipoOperacao = global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Update;
            // -1, not 0, marks a new record here; an object with ID 0 is treated as existing and
            // goes to the update branch.
            if (rebanhoLeiteiroPotencial.idrebanholeiteiropotencial == -1)
            {
                DCTipoOperacao = global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Insert;
                // The ID is drawn under the REBANHOLEITEIRO key and written back onto the object
                // before it is bound as the first INSERT value.
                rebanhoLeiteiroPotencial.idrebanholeiteiropotencial = global::com.pelnedex.crm.arquitetura.cm.geral.DralaTra.getInstance().getNextID("REBANHOLEITEIRO");
            }

            List<Object> param = new List<Object>();
            switch (DCTipoOperacao)
            {
                case global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Insert:
                    // Six values in the INSERT's column order: new ID, herd ID, technology level,
                    // potential, total potential and insemination flag.
                    param.Add(rebanhoLeiteiroPotencial.idrebanholeiteiropotencial);
                    param.Add(rebanhoLeiteiroPotencial.idrebanholeiteiro);
                    param.Add(rebanhoLeiteiroPotencial.idniveltecnologico);
                    param.Add(rebanhoLeiteiroPotencial.potencial);
                    param.Add(rebanhoLeiteiroPotencial.potencialtotal);
                    param.Add(rebanhoLeiteiroPotencial.utilizainseminacaoartificial);
                    return Insert(@"INSERT 
                                      INTO REBANHOLEITEIROPOTENCIAL (IDREBANHOLEITEIROPOTENCIAL, 
                                                            IDREBANHOLEITEIRO, 
                                                            IDNIVELTECNOLOGICO, 
                                                            POTENCIAL, 
                                                            POTENCIALTOTAL,
                                                            UTILIZAINSEMINACAOARTIFICIAL) 
                                    VALUES (?,?,?,?,?,?)", param.ToArray(), true, true) == 1;
                case global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Update:
                    // IDREBANHOLEITEIRO is not updated, so a saved potential stays attached to its
                    // herd; the row ID is added last for the WHERE clause.
                    param.Add(rebanhoLeiteiroPotencial.idniveltecnologico);
                    param.Add(rebanhoLeiteiroPotencial.potencial);
                    param.Add(rebanhoLeiteiroPotencial.potencialtotal);
                    param.Add(rebanhoLeiteiroPotencial.utilizainseminacaoartificial);

                    param.Add(rebanhoLeiteiroPotencial.idrebanholeiteiropotencial);

                    
                    return Execute(@"UPDATE REBANHOLEITEIROPOTENCIAL
                                        SET IDNIVELTECNOLOGICO = ?,
                                            POTENCIAL = ?,
                                            POTENCIALTOTAL = ?,
                                            UTILIZAINSEMINACAOARTIFICIAL = ?
                                      WHERE IDREBANHOLEITEIROPOTENCIAL = ?", param.ToArray(), true) == 1;
                // Only reached for an operation other than Insert or Update, which the code above
                // never sets.
                default:
                    return false;
            }
        }

        /// <summary>
        /// FirstOrDefault returns the first row for the herd, or the type's default when the herd
        /// has no potential row yet, so callers must handle that case.
        /// </summary>
        internal RebanhoLeiteiroPotencial BuscarPorIDRebanhoLeiteiro(long idRebanhoLeiteiro)
        {
            return this.Select<RebanhoLeiteiroPotencial>(@"SELECT RLP.IDREBANHOLEITEIROPOTENCIAL,
                                                              RLP.IDREBANHOLEITEIRO,
                                                              RLP.IDNIVELTECNOLOGICO,
                                                              RLP.POTENCIAL,
                                                              RLP.POTENCIALTOTAL,
                                                              RLP.UTILIZAINSEMINACAOARTIFICIAL
                                               FROM REBANHOLEITEIROPOTENCIAL RLP                                              
                                              WHERE RLP.IDREBANHOLEITEIRO = ?", idRebanhoLeiteiro).FirstOrDefault();
        }
    }
}
