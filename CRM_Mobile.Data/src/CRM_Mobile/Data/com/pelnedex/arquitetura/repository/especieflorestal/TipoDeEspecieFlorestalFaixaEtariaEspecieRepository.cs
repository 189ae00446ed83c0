/*
 * Reads and writes the rows that record how much area of a physical plot holds a given forest
 * species type at a given age band. It also reads the species-type and age-band lookups and the
 * sketch points of a plot. Every query goes through the base class Select with positional ?
 * parameters, and the two lookups are filtered by the business group that MobileContext reports.
 * Salvar calls Existe to choose between INSERT and UPDATE, and Remover deletes by ID. The class is
 * used through one lazily created shared instance.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.especieflorestal;
using System.Collections.Generic;
using System.Linq;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.especieflorestal
{
    public class TipoDeEspecieFlorestalFaixaEtariaEspecieRepository : Repository
    {
        #region Atributes

        private static TipoDeEspecieFlorestalFaixaEtariaEspecieRepository _Instance;
        /// <summary>
        /// The instance is built on the first read, and the same object is returned to every caller
        /// after that.
        /// </summary>
        public new static TipoDeEspecieFlorestalFaixaEtariaEspecieRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TipoDeEspecieFlorestalFaixaEtariaEspecieRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Both INNER JOINs drop any area row whose species type or age band is missing from its
        /// table. The empty third argument takes the slot where finNivelTecnologicoDoGrupo passes
        /// an ORDER BY text, so the query sets no ordering of its own.
        /// </summary>
        public List<TipoDeEspecieFlorestalFaixaEtariaEspecie> GetAreasDoTalhao(long IDTalhaoFisico)
        {
            string cm = @"SELECT TEFFE.IDTIPODEESPECIEFLORESTALFAIXAETARIAESPECIE AS IDTIPODEESPECIEFLORESTALFAIXAETARIAESPECIE,
                                                                             TEF.IDTIPODEESPECIEFLORESTAL AS IDTIPODEESPECIEFLORESTAL,
                                                                             TEF.DESCRICAO AS TIPODEESPECIEFLORESTAL,
                                                                             
                                                                             FEE.IDFAIXAETARIAESPECIE AS IDFAIXAETARIAESPECIE,
                                                                             FEE.DESCRICAO AS FAIXAETARIAESPECIE,
                                                                      
                                                                             TEFFE.AREA AS AREA,
                                                                             TEFFE.IDTALHAOFISICO AS IDTALHAOFISICO
                                                                        FROM TIPODEESPECIEFLORESTALFAIXAETARIAESPECIE TEFFE
                                                                          INNER JOIN TIPODEESPECIEFLORESTAL TEF ON (TEFFE.IDTIPODEESPECIEFLORESTAL = TEF.IDTIPODEESPECIEFLORESTAL)
                                                                          INNER JOIN FAIXAETARIAESPECIE FEE ON (TEFFE.IDFAIXAETARIAESPECIE = FEE.IDFAIXAETARIAESPECIE)
                                                                      WHERE TEFFE.IDTALHAOFISICO = ?";
            return base.Select<TipoDeEspecieFlorestalFaixaEtariaEspecie>(cm, IDTalhaoFisico, "");
        }

        /// <summary>
        /// Uses the same columns and joins as GetAreasDoTalhao but is keyed by the row's own ID.
        /// FirstOrDefault gives null when the ID is absent, or when one of the joins drops the row.
        /// </summary>
        public TipoDeEspecieFlorestalFaixaEtariaEspecie GetPorID(long IDTipoDeEspecieFlorestalFaixaEtariaEspecie)
        {
            string cm = @"SELECT TEFFE.IDTIPODEESPECIEFLORESTALFAIXAETARIAESPECIE AS IDTIPODEESPECIEFLORESTALFAIXAETARIAESPECIE,
                                                                              TEF.IDTIPODEESPECIEFLORESTAL AS IDTIPODEESPECIEFLORESTAL,
                                                                              TEF.DESCRICAO AS TIPODEESPECIEFLORESTAL,
                                                                              
                                                                              FEE.IDFAIXAETARIAESPECIE AS IDFAIXAETARIAESPECIE,
                                                                              FEE.DESCRICAO AS FAIXAETARIAESPECIE,
                                                                       
                                                                              TEFFE.AREA AS AREA,
                                                                              TEFFE.IDTALHAOFISICO AS IDTALHAOFISICO
                                                                         FROM TIPODEESPECIEFLORESTALFAIXAETARIAESPECIE TEFFE
                                                                           INNER JOIN TIPODEESPECIEFLORESTAL TEF ON (TEFFE.IDTIPODEESPECIEFLORESTAL = TEF.IDTIPODEESPECIEFLORESTAL)
                                                                           INNER JOIN FAIXAETARIAESPECIE FEE ON (TEFFE.IDFAIXAETARIAESPECIE = FEE.IDFAIXAETARIAESPECIE)
                                                                       WHERE TEFFE.IDTIPODEESPECIEFLORESTALFAIXAETARIAESPECIE = ?";
            return base.Select<TipoDeEspecieFlorestalFaixaEtariaEspecie>(cm, IDTipoDeEspecieFlorestalFaixaEtariaEspecie, "").FirstOrDefault();
        }

        /// <summary>
        /// COALESCE(ATIVO, 0) treats a null ATIVO as inactive, so such types are left out. The
        /// NivelTecnologico queries do the opposite with COALESCE(ATIVO, 1).
        /// </summary>
        public List<TipoDeEspecieFlorestal> GetTiposDeEspecieFlorestal()
        {
            string cm = @"SELECT T.IDTIPODEESPECIEFLORESTAL,
                                                           T.DESCRICAO
                                                    FROM TIPODEESPECIEFLORESTAL T 
                                                   WHERE COALESCE(T.ATIVO, 0) = 1
                                                         AND T.IDGRUPOEMPRESARIAL = ?
                                                   ORDER BY T.IDTIPODEESPECIEFLORESTAL";
            // The group filter follows whichever business group MobileContext reports at the time
            // of the call.
            return base.Select<TipoDeEspecieFlorestal>(cm, MobileContext.Instance.getIdGrupoEmpresarial(), "");
        }

        /// <summary>
        /// Returns the age bands of the current business group sorted by ID, under the same rule
        /// that counts a null ATIVO as inactive.
        /// </summary>
        public List<FaixaEtariaEspecie> GetIdadesParaCorte()
        {
            string cm = @"SELECT F.IDFAIXAETARIAESPECIE,
                                                       F.DESCRICAO
                                                FROM FAIXAETARIAESPECIE F 
                                               WHERE COALESCE(F.ATIVO, 0) = 1
                                                     AND F.IDGRUPOEMPRESARIAL = ?
                                               ORDER BY F.IDFAIXAETARIAESPECIE";
            return base.Select<FaixaEtariaEspecie>(cm, MobileContext.Instance.getIdGrupoEmpresarial(), "");
        }

        /// <summary>
        /// Checks the raw table without joins, so a row counts as present even when its species
        /// type or age band no longer exists.
        /// </summary>
        public bool Existe(long ID)
        {
            string cm = @"SELECT * 
                                                                        FROM TIPODEESPECIEFLORESTALFAIXAETARIAESPECIE 
                                                                      WHERE IDTIPODEESPECIEFLORESTALFAIXAETARIAESPECIE = ?";
            return base.Select<TipoDeEspecieFlorestalFaixaEtariaEspecie>(cm, ID , "").FirstOrDefault() != null;
        }

        /// <summary>
        /// Returns true when the statement changed at least one row. On insert, the entity's ID is
        /// overwritten with a newly generated one, so the caller holds the stored ID afterwards.
        /// For example, an entity carrying ID 0 that Existe does not find is inserted under
        /// whatever getNextID returns for this table name.
        /// </summary>
        public bool Salvar(TipoDeEspecieFlorestalFaixaEtariaEspecie Entity)
        {
            DCTipoOperacao operacao = DCTipoOperacao.ALTERACAO;

            // Any ID that is not found, including zero or a negative value, leads to an insert; no
            // sentinel value is checked.
            if(!Existe(Entity.IDTipoDeEspecieFlorestalFaixaEtariaEspecie))
            {
                Entity.IDTipoDeEspecieFlorestalFaixaEtariaEspecie = DralaTra.getInstance().getNextID("TIPODEESPECIEFLORESTALFAIXAETARIAESPECIE");
                operacao = DCTipoOperacao.INCLUSAO;
            }

            object[] values = null;
            string cm = "";
            switch(operacao)
            {
                case DCTipoOperacao.INCLUSAO:
                    // The five values follow the column order of the INSERT list below.
                    values = new object[] { 
                                            Entity.IDTipoDeEspecieFlorestalFaixaEtariaEspecie,
                                            Entity.IDTipoDeEspecieFlorestal,
                                            Entity.Area,
                                            Entity.IDFaixaEtariaEspecie,
                                            Entity.IDTalhaoFisico,
                                          };

                    cm = @"INSERT INTO TIPODEESPECIEFLORESTALFAIXAETARIAESPECIE 
                                       (IDTIPODEESPECIEFLORESTALFAIXAETARIAESPECIE, IDTIPODEESPECIEFLORESTAL, AREA, IDFAIXAETARIAESPECIE, IDTALHAOFISICO)
                                     VALUES 
                                       (?, ?, ?, ?, ?)";

                    return base.Execute(cm, values) > 0;

                case DCTipoOperacao.ALTERACAO:
                    // IDTALHAOFISICO is not part of the UPDATE, so an existing row stays on its
                    // original plot even if Entity.IDTalhaoFisico was changed. The last value
                    // feeds the WHERE clause.
                    values = new object[] { 
                                            Entity.IDTipoDeEspecieFlorestal,
                                            Entity.Area,
                                            Entity.IDFaixaEtariaEspecie,
                                            Entity.IDTipoDeEspecieFlorestalFaixaEtariaEspecie,
                                          };

                    cm = @"UPDATE TIPODEESPECIEFLORESTALFAIXAETARIAESPECIE
                                        SET IDTIPODEESPECIEFLORESTAL = ?, 
                                            AREA = ?,
                                            IDFAIXAETARIAESPECIE = ?
                                        WHERE IDTIPODEESPECIEFLORESTALFAIXAETARIAESPECIE = ?";

                    return base.Execute(cm, values) > 0;
            }

            // Reached only for operation values other than the two set above, and this method
            // never sets any other value.
            return false;
        }

        /// <summary>
        /// Returns true when at least one row was deleted; an unknown ID gives false.
        /// </summary>
        public bool Remover(long ID)
        {
            string cm = "DELETE FROM TIPODEESPECIEFLORESTALFAIXAETARIAESPECIE WHERE IDTIPODEESPECIEFLORESTALFAIXAETARIAESPECIE = ?";
            return base.Execute(cm, ID) > 0;
        }

        /// <summary>
        /// Points are sorted by their ID column. ORDEM and PONTOINICIO are returned but play no
        /// part in the sort.
        /// </summary>
        public List<TalhaoFisicoCroquiPonto> GetPontosTalhaoFisico(long IDTalhaoFisico)
        {
            string cm = @"SELECT T.IDTALHAOFISICOCROQUIPONTO,
                                                            T.LATITUDE,
                                                            T.LONGITUDE,
                                                            T.ALTITUDE,
                                                            T.DESCRICAO,
                                                            T.ORDEM,
                                                            T.PONTOINICIO,
                                                            T.ZINDEX,
                                                            T.IDTALHAOFISICO
                                                       FROM TALHAOFISICOCROQUIPONTO T 
                                                      WHERE T.IDTALHAOFISICO = ?
                                                      ORDER BY T.IDTALHAOFISICOCROQUIPONTO";
            return base.Select<TalhaoFisicoCroquiPonto>(cm, IDTalhaoFisico, "");
        }

        #endregion Methods
    }
}
