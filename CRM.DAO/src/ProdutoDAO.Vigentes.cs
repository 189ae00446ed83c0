using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    public partial class ProdutoDAO : AbstractDAO<Produto>
    {
        /// <summary>
        /// SQL listing the IDPRODUTO of the products granted in USUARIOPRODUTO to @IDUSUARIO in
        /// branch @IDFILIAL, directly or through their product class, by a grant in effect today
        /// in a branch whose location is active and not eliminated. Correlacionado ties each row to
        /// {Alias}.IDPRODUTO, for EXISTS and IN filters; without it the list serves as a joined
        /// table. SemUsuario drops the user filter, UtilizaHierarquiaWeb lets the users of the
        /// user's hierarchy count.
        /// </summary>
        public string GetSelectProdutosVigentesDoUsuarioProduto(bool Correlacionado, string Alias, bool SemUsuario = false, bool UtilizaHierarquiaWeb = false)
        {
            return GetSelectProdutosVigentes(Correlacionado, Alias, SemUsuario, UtilizaHierarquiaWeb, "@IDFILIAL");
        }

        /// <summary>
        /// SQL of the branches among IDsFiliais where @IDUSUARIO has at least one active product
        /// in effect; null when no branch is given. The ids are whole numbers written into the
        /// text, as the caller binds only the user.
        /// </summary>
        public string GetSelectBuscaFiliaisComProdutosAtivosVigentesByUsuarioEFiliais(List<long> IDsFiliais, bool UtilizaHierarquiaWeb)
        {
            if (IDsFiliais == null || IDsFiliais.Count == 0)
                return null;

            return $@"SELECT {new FilialDAO(TransactionDB).GetStringPersistableAttributes("F")}
                        FROM FILIAL F
                       WHERE F.IDFILIAL IN ({string.Join(", ", IDsFiliais.Select(s => s.ToString()))})
                         AND EXISTS (SELECT 1
                                       FROM PRODUTO PROD
                                      WHERE COALESCE(PROD.ATIVO, 1) = 1
                                        AND EXISTS ({GetSelectProdutosVigentes(true, "PROD", false, UtilizaHierarquiaWeb, "F.IDFILIAL")}))";
        }

        private string GetSelectProdutosVigentes(bool Correlacionado, string Alias, bool SemUsuario, bool UtilizaHierarquiaWeb, string Filial)
        {
            string filtroUsuario = SemUsuario ? ""
                                 : UtilizaHierarquiaWeb ? " AND UP.IDUSUARIO IN (SELECT SP_USUARIOHIERARQUIA(@IDUSUARIO))"
                                 : " AND UP.IDUSUARIO = @IDUSUARIO";

            string filtroVigencia = $@" AND UP.IDFILIAL = {Filial}
                                        {filtroUsuario}
                                        AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(DATE(UP.DATAFIMVIGENCIA), CURRENT_DATE)
                                        AND COALESCE(LO.ATIVO, 1) = 1
                                        AND COALESCE(LO.ELIMINADO, 0) = 0";

            return $@"SELECT UP.IDPRODUTO
                        FROM USUARIOPRODUTO UP
                        JOIN FILIAL F_UP ON F_UP.IDFILIAL = UP.IDFILIAL
                        JOIN LOCAL LO ON LO.IDLOCAL = F_UP.IDLOCAL
                       WHERE UP.IDPRODUTO IS NOT NULL
                             {filtroVigencia}
                             {(Correlacionado ? $"AND UP.IDPRODUTO = {Alias}.IDPRODUTO" : "")}
                      UNION
                      SELECT PC.IDPRODUTO
                        FROM USUARIOPRODUTO UP
                        JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO
                        JOIN FILIAL F_UP ON F_UP.IDFILIAL = UP.IDFILIAL
                        JOIN LOCAL LO ON LO.IDLOCAL = F_UP.IDLOCAL
                       WHERE UP.IDPRODUTO IS NULL
                             {filtroVigencia}
                             {(Correlacionado ? $"AND PC.IDPRODUTO = {Alias}.IDPRODUTO" : "")}";
        }
    }
}
