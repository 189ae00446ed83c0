/*
 * Manages which monitor products a machine supports, stored in MAQUINASUPORTAMONITOR, through one
 * lazily created shared instance. Both reads join PRODUTO to return the monitor's description as
 * MONITOR, filtering either by machine or by the row's own ID. Salvar chooses between insert and
 * update by itself: it assigns a new ID when the entity carries -1, and otherwise uses Get to
 * check whether that ID is already stored. Excluir deletes by ID through the inherited helper.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts;
using CRM_Mobile.Domain.com.pelnedex.cm.contracts.maquinasuportamonitor;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.maquinasuportamonitor;
using System.Collections.Generic;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina
{
    public class MaquinaSuportaMonitorRepository : Repository<MaquinaSuportaMonitor>, IMaquinaSuportaMonitorRepository, IRepository<MaquinaSuportaMonitor>
    {
        private static MaquinaSuportaMonitorRepository _Instance;
        /// <summary>
        /// Built on first access and reused for all later calls.
        /// </summary>
        public static MaquinaSuportaMonitorRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new MaquinaSuportaMonitorRepository();
                }
                return _Instance;
            }
        }

        public List<MaquinaSuportaMonitor> GetMaquinaSuportaMonitor(long IDMaquina)
        {
            // The join to PRODUTO leaves out any link whose monitor product row is missing.
            string sSource = @"SELECT MSP.IDMAQUINASUPORTAMONITOR,
                                MSP.IDMAQUINA,
                                MSP.IDPRODUTOMONITOR,
                                MSP.ATIVO,
                                P.DESCRICAO AS MONITOR
                                FROM MAQUINASUPORTAMONITOR MSP
                                JOIN PRODUTO P ON P.IDPRODUTO = MSP.IDPRODUTOMONITOR
                              WHERE MSP.IDMAQUINA = ? ";

            return Select<MaquinaSuportaMonitor>(sSource, IDMaquina);
        }

        /// <summary>
        /// Filters on the row's own ID; Salvar calls this to test whether a row exists before
        /// keeping the update branch.
        /// </summary>
        public List<MaquinaSuportaMonitor> Get(long IDMaquinaSuportaMonitor)
        {
            string sSource = @"SELECT MSP.IDMAQUINASUPORTAMONITOR,
                                MSP.IDMAQUINA,
                                MSP.IDPRODUTOMONITOR,
                                MSP.ATIVO,
                                P.DESCRICAO AS MONITOR
                                FROM MAQUINASUPORTAMONITOR MSP
                                JOIN PRODUTO P ON P.IDPRODUTO = MSP.IDPRODUTOMONITOR
                              WHERE MSP.IDMAQUINASUPORTAMONITOR = ? ";

            return Select<MaquinaSuportaMonitor>(sSource, IDMaquinaSuportaMonitor);
        }

        public bool Salvar(MaquinaSuportaMonitor maquinaSuportaMonitor)
        {
            object[] param = null;

            global::com.pelnedex.crm.utils.enuns.DCTipoOperacao tipoOperacao = global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.ALTERAR;
            // -1 marks an unsaved entity: it gets its ID from getNextID for this table, written
            // back onto the entity so the caller sees the new key, and is then inserted.
            if (maquinaSuportaMonitor.IDMaquinaSuportaMonitor == -1)
            {
                maquinaSuportaMonitor.IDMaquinaSuportaMonitor = global::com.pelnedex.crm.arquitetura.cm.geral.DralaTra.getInstance().getNextID("MAQUINASUPORTAMONITOR");
                tipoOperacao = global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.INSERIR;
            }
            else
            {
                // A given ID that is not stored yet is inserted under that ID instead of updated.
                // Example: ID 57 with no row found gives INSERIR using 57; if Get finds it, the
                // default ALTERAR stays.
                List<MaquinaSuportaMonitor> ls = this.Get(maquinaSuportaMonitor.IDMaquinaSuportaMonitor);
                if (ls == null || ls.Count == 0)
                {
                    tipoOperacao = global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.INSERIR;
                }
            }

            switch (tipoOperacao)
            {
                case global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.INSERIR:

                    param = new object[] { maquinaSuportaMonitor.IDMaquinaSuportaMonitor,
                                           maquinaSuportaMonitor.IdMaquina,
                                           maquinaSuportaMonitor.IDProdutoMonitor,
                                           maquinaSuportaMonitor.Ativo };

                    // Succeeds when the helper returns more than 0; the array order matches the
                    // column list.
                    return this.Insert(@"INSERT INTO MAQUINASUPORTAMONITOR (IDMAQUINASUPORTAMONITOR,
                                                                  IDMAQUINA, 
                                                                  IDPRODUTOMONITOR, 
                                                                  ATIVO)
                                        VALUES (?, ?, ?, ?)", param) > 0;
                case global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.ALTERAR:

                    // The key comes last because it binds the WHERE marker after the three SET
                    // values.
                    param = new object[] { maquinaSuportaMonitor.IdMaquina,
                                           maquinaSuportaMonitor.IDProdutoMonitor,
                                           maquinaSuportaMonitor.Ativo,
                                           maquinaSuportaMonitor.IDMaquinaSuportaMonitor };

                    return this.Execute(@"UPDATE MAQUINASUPORTAMONITOR SET IDMAQUINA = ?,
                                                                 IDPRODUTOMONITOR = ?, 
                                                                 ATIVO = ?
                                         WHERE IDMAQUINASUPORTAMONITOR = ?", param) > 0;
                // Unreachable, since tipoOperacao can only be INSERIR or ALTERAR at this point; it
                // returns false.
                default:
                    return false;
            }
        }

        public bool Excluir(long ID)
        {
            // Deletes by the key column with the inherited helper, and the method returns true
            // once the call comes back.
            this.Delete("MAQUINASUPORTAMONITOR", "IDMAQUINASUPORTAMONITOR", ID);
            return true;
        }
    }
}
