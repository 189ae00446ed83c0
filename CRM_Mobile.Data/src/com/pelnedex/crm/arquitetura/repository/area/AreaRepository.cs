/*
 * Reads and writes AREA rows, each holding a partner's area for one culture, with an optional unit
 * of measure. Salvar chooses insert or update by whether idArea is 0. On insert it first takes a
 * new ID from the DralaTra sequence and stores it in the entity. Excluir deletes by ID. The
 * generic Select and GetPorID throw, so lookups go through findAreas and findArea. One shared
 * instance is reached through Instance.
 */
using com.pelnedex.crm.contracts.area;
using com.pelnedex.crm.domain.area;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.area
{
    public class AreaRepository : Repository, IAreaRepository
    {
        private static AreaRepository _Instance;

        public static AreaRepository Instance
        {
            get
            {
                // The instance is created on the first read of Instance and reused afterwards. The
                // null check takes no lock.
                if (_Instance == null)
                {
                    _Instance = new AreaRepository();
                }
                return _Instance;
            }
        }
        /// <summary>
        /// The inner join to CULTURA drops areas whose culture row is missing. The unit join is
        /// LEFT, so an area without a unit still appears with a null UNIDADEDEMEDIDA_DESCRICAO.
        /// </summary>
        public List<Area> findAreas(long idParceiro)
        {
            // The third argument is the ordering text. With string.Empty no ORDER BY is added, so
            // rows come back in whatever order the database returns them.
            return this.Select<Area>("SELECT " +
                                    "A.IDAREA IDAREA, " +
                                    "A.IDPARCEIRO IDPARCEIRO, " +
                                    "A.IDCULTURA IDCULTURA, " +
                                    "A.AREA AREA, " +
                                    "A.AREAARRENDADA AREAARRENDADA, " +
                                    "A.IDUNIDADEDEMEDIDA IDUNIDADEDEMEDIDA, " +
                                    "A.PARTICIPACAO PARTICIPACAO, " +
                                    "C.DESCRICAO CULTURA_DESCRICAO, " +
                                    "UM.SIGLA UNIDADEDEMEDIDA_DESCRICAO " +
                                "FROM AREA A " +
                          "INNER JOIN CULTURA C ON A.IDCULTURA = C.IDCULTURA " +
                           "LEFT JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = A.IDUNIDADEDEMEDIDA " +
                               "WHERE IDPARCEIRO = ?", idParceiro, string.Empty);
        }

        /// <summary>
        /// Unlike findAreas, this query does not read the unit abbreviation. Returns null when no
        /// row matches.
        /// </summary>
        public Area findArea(long idArea)
        {
            // Because of the inner join, an area whose CULTURA row is missing also gives null
            // here.
            return this.Select<Area>("SELECT " +
                                    "A.IDAREA IDAREA, " +
                                    "A.IDPARCEIRO IDPARCEIRO, " +
                                    "A.IDCULTURA IDCULTURA, " +
                                    "A.AREA AREA, " +
                                    "A.AREAARRENDADA AREAARRENDADA, " +
                                    "A.IDUNIDADEDEMEDIDA IDUNIDADEDEMEDIDA, " +
                                    "A.PARTICIPACAO PARTICIPACAO, " +
                                    "C.DESCRICAO CULTURA_DESCRICAO " +
                                "FROM AREA A " +
                          "INNER JOIN CULTURA C " +
                                  "ON A.IDCULTURA = C.IDCULTURA " +
                               "WHERE IDAREA = ?", idArea, string.Empty).FirstOrDefault();
        }

        public bool Salvar(Area entity)
        {
            object[] param = null;
            DCTipoOperacao op = DCTipoOperacao.Nenhum;
            // An idArea of 0 marks a new area. The new ID from DralaTra is written back into the
            // entity, so the caller sees it after the insert.
            if (entity.idArea == 0)
            {
                entity.idArea = cm.geral.DralaTra.getInstance().getNextID("AREA");
                op = DCTipoOperacao.Insercao;
            }
            else
                op = DCTipoOperacao.Alteracao;

            switch (op)
            {
                case DCTipoOperacao.Insercao:
                    // The values follow the INSERT column list, with idArea first and
                    // areaArrendada last. This order differs from the SELECT column order above.
                    param = new object[] {
                                entity.idArea, entity.idParceiro, entity.idCultura, entity.area,
                                entity.idUnidadeMedida, entity.participacao, entity.areaArrendada };

                    int a = Insert("INSERT INTO area (" +
                                    "idarea, idparceiro, idcultura, area, idunidadedemedida, participacao, areaarrendada)" +
                            "VALUES (?, ?, ?, ?, ?, ?, ?)", param, true, true);

                    // A count of 0 returns false, but the entity keeps its newly assigned idArea.
                    // A second Salvar call with the same entity would then take the update path.
                    return a > 0;

                case DCTipoOperacao.Alteracao:
                    // The order must match the placeholders, with idArea last for the WHERE
                    // clause.
                    param = new object[] { entity.idParceiro, entity.idCultura, entity.area,
                                            entity.idUnidadeMedida, entity.participacao, entity.areaArrendada, entity.idArea };

                    int a1 = Execute("UPDATE area " +
                                        "SET idparceiro = ?, idCultura = ?, area = ?, idunidadedemedida = ?, participacao = ?, areaarrendada = ? " +
                                      "WHERE idarea = ?", param, true);
                    // When no row has this idArea, the update affects 0 rows and false is
                    // returned. Nothing is inserted in that case.
                    return a1 > 0;

                default:
                    return false;
            }
        }

        public bool Excluir(long ID)
        {
            // Returns true whether or not a row was removed.
            Delete("AREA", "IDAREA", ID, true);
            return true;
        }

        public List<Area> Select()
        {
            // Reading every area without a filter is not offered. findAreas selects by partner
            // instead.
            throw new System.NotSupportedException();
        }

        public Area GetPorID(long ID)
        {
            // Lookup by ID goes through findArea, which also joins the culture description.
            throw new System.NotSupportedException();
        }
    }
}
