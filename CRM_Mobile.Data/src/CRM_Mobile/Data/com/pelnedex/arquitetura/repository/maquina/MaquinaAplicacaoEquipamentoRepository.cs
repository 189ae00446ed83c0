/*
 * Stores the links between a machine and its equipment applications in
 * MAQUINAAPLICACAOEQUIPAMENTO, behind one lazily created shared instance. Reads fetch a row by ID,
 * all rows, or the rows of one machine joined to the application's description. Writes either
 * insert or update a row, chosen from the entity's novo and alterado flags, or delete by ID. Every
 * statement uses ? markers whose values are supplied in the same order, and each write reports
 * success only when the helper returns exactly 1.
 */
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.maquinaaplicacaoequipamento;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina
{
    public class MaquinaAplicacaoEquipamentoRepository : Repository, IRepository<MaquinaAplicacaoEquipamento>
    {
        private static MaquinaAplicacaoEquipamentoRepository _Instance;

        /// <summary>
        /// Created on the first read and shared by all later callers.
        /// </summary>
        public static MaquinaAplicacaoEquipamentoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new MaquinaAplicacaoEquipamentoRepository();
                }
                return _Instance;
            }
        }

        public bool Excluir(long ID)
        {
            string sSource = "DELETE FROM MAQUINAAPLICACAOEQUIPAMENTO WHERE IDMAQUINAAPLICACAOEQUIPAMENTO = ?";

            // True only when the helper returns exactly 1.
            return this.Execute(sSource, ID) == 1;
        }

        public MaquinaAplicacaoEquipamento GetPorID(long ID)
        {
            string sSource = "SELECT * FROM MAQUINAAPLICACAOEQUIPAMENTO WHERE IDMAQUINAAPLICACAOEQUIPAMENTO = ?";

            List<MaquinaAplicacaoEquipamento> ls = this.Select<MaquinaAplicacaoEquipamento>(sSource, ID);

            // Returns the first match, or the type's default when the ID has no row.
            return ls.FirstOrDefault();
        }

        /// <summary>
        /// Only an entity that is not new and is altered goes to the update branch; any other pair
        /// of flags goes to the insert branch. Example: novo false with alterado true gives
        /// ALTERAR, while novo true gives INSERIR whatever alterado holds.
        /// </summary>
        public bool Salvar(MaquinaAplicacaoEquipamento MaquinaAplicacaoEquipamento)
        {
            global::com.pelnedex.crm.utils.enuns.DCTipoOperacao tipoOperacao = global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.INSERIR;
            if (!MaquinaAplicacaoEquipamento.novo && MaquinaAplicacaoEquipamento.alterado)
            {
                tipoOperacao = global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.ALTERAR;
            }

            List<object> parameters = new List<object>();
            switch (tipoOperacao)
            {
                case global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.INSERIR:

                    // The key is taken from the entity and is not generated here, so it must be
                    // set before saving; the values follow the column order of the INSERT.
                    parameters.Add(MaquinaAplicacaoEquipamento.idMaquinaAplicacaoEquipamento);
                    parameters.Add(MaquinaAplicacaoEquipamento.idMaquina);
                    parameters.Add(MaquinaAplicacaoEquipamento.idAplicacaoEquipamento);
                    parameters.Add(MaquinaAplicacaoEquipamento.Principal);

                    return this.Insert(@"INSERT 
                                      INTO MAQUINAAPLICACAOEQUIPAMENTO (IDMAQUINAAPLICACAOEQUIPAMENTO, 
                                                                        IDMAQUINA, 
                                                                        IDAPLICACAOEQUIPAMENTO,
                                                                        PRINCIPAL)
                                      VALUES (?, ?, ?,?)", parameters.ToArray()) == 1;

                case global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.ALTERAR:


                    parameters.Add(MaquinaAplicacaoEquipamento.idMaquina);
                    parameters.Add(MaquinaAplicacaoEquipamento.idAplicacaoEquipamento);
                    parameters.Add(MaquinaAplicacaoEquipamento.Principal);
                    // The key is added last because it binds the WHERE marker, which comes after
                    // the three SET markers.
                    parameters.Add(MaquinaAplicacaoEquipamento.idMaquinaAplicacaoEquipamento);


                    return this.Execute(@"UPDATE MAQUINAAPLICACAOEQUIPAMENTO SET
                                   IDMAQUINA = ?, 
                                   IDAPLICACAOEQUIPAMENTO = ?,
                                   PRINCIPAL =?
                                        WHERE IDMAQUINAAPLICACAOEQUIPAMENTO = ?", parameters.ToArray()) == 1;

                // Unreachable with the two values assigned above; it returns false.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads every row with all columns, without any filter.
        /// </summary>
        public List<MaquinaAplicacaoEquipamento> Select()
        {
            string sSource = "SELECT * FROM MAQUINAAPLICACAOEQUIPAMENTO";

            return this.Select<MaquinaAplicacaoEquipamento>(sSource);
        }

        public List<MaquinaAplicacaoEquipamento> findMaquinaAplicacaoEquipamento(long idMaquina)
        {
            // The inner join drops links whose application has no APLICACAOEQUIPAMENTO row, and
            // the application's description appears in the result as
            // DESCRICAOAPLICACAOEQUIPAMENTO.
            return Select<MaquinaAplicacaoEquipamento>(@"SELECT MA.IDMAQUINAAPLICACAOEQUIPAMENTO,
                                                                                                        MA.IDMAQUINA,
                                                                                                        MA.IDAPLICACAOEQUIPAMENTO,
                                                                                                        AP.DESCRICAO AS DESCRICAOAPLICACAOEQUIPAMENTO,
                                                                                                        MA.PRINCIPAL
                                                                                                   FROM MAQUINAAPLICACAOEQUIPAMENTO MA
                                                                                                   INNER JOIN APLICACAOEQUIPAMENTO AP ON AP.IDAPLICACAOEQUIPAMENTO = MA.IDAPLICACAOEQUIPAMENTO
                                                                                                   WHERE MA.IDMAQUINA = ?", idMaquina);
        }
    }
}
