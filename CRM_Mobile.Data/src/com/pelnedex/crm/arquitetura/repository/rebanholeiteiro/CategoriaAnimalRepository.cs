/*
 * Reads animal categories from the CATEGORIAANIMAL table through the inherited generic Select and
 * exposes one lazily created shared instance. The queries that list all categories or fetch one by
 * ID left-join the dairy herd configuration, so CONTROLELEITEIRO reads 0 when a category has no
 * configuration row. The breed and animal-type lookups read only the category table. The type
 * lookup first tries type and breed together and falls back to type alone when that narrower match
 * is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.arquitetura.repository.rebanholeiteiro
{
    public class CategoriaAnimalRepository: Repository<CategoriaAnimal>, IRepository<CategoriaAnimal>
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static CategoriaAnimalRepository _Instance;
        public static CategoriaAnimalRepository Instance
        {
            get
            {
                // The repository is created on the first access and reused on every later read, so
                // all callers share one object.
                if (_Instance == null)
                {
                    _Instance = new CategoriaAnimalRepository();
                }

                return CategoriaAnimalRepository._Instance;
            }
        }

        public List<CategoriaAnimal> Select()
        {
            // The LEFT JOIN keeps categories that have no CONFREBANHOLEITEIRO row, and COALESCE
            // turns their missing CONTROLELEITEIRO into 0 instead of null. A category with several
            // configuration rows would appear once per row.
            return base.Select<CategoriaAnimal>(@"SELECT CAT.IDCATEGORIAANIMAL, 
                                                    CAT.CODIGO,
                                                    CAT.DESCRICAO,
                                                    CAT.IDTIPOANIMAL,
                                                    COALESCE(CONF.CONTROLELEITEIRO, 0) AS CONTROLELEITEIRO
                                               FROM CATEGORIAANIMAL CAT
                                               LEFT JOIN CONFREBANHOLEITEIRO CONF ON CONF.IDCATEGORIAANIMAL = CAT.IDCATEGORIAANIMAL");
        }

        public List<CategoriaAnimal> SelectPorRaca(Int64 IDRaca)
        {
            // This query selects IDRACA instead of IDTIPOANIMAL and skips the configuration join,
            // so its objects carry neither the dairy-control flag nor the animal type.
            return base.Select<CategoriaAnimal>(@"SELECT IDCATEGORIAANIMAL, 
                                                    CODIGO,
                                                    DESCRICAO,
                                                    IDRACA
                                               FROM CATEGORIAANIMAL
                                              WHERE IDRACA = ?", IDRaca);
        }

        public List<CategoriaAnimal> SelectPorTipoAnimal(Int64 IDTipoAnimal, Int64 IDRaca)
        { 

            var lista = new List<CategoriaAnimal>();
            // The first attempt binds the placeholders in order: animal type first, then breed.
            lista = base.Select<CategoriaAnimal>(@"SELECT IDCATEGORIAANIMAL, 
                                                    CODIGO,
                                                    DESCRICAO,
                                                    IDTIPOANIMAL
                                               FROM CATEGORIAANIMAL
                                              WHERE IDTIPOANIMAL = ?
                                              AND IDRACA = ?", new object[] { IDTipoAnimal, IDRaca });
            // Fallback when nothing matches both values. For example, type 3 with breed 7 yields
            // no rows, so every category of type 3 is returned, whatever its breed. A non-empty
            // first result is returned as is, without the broader set.
            if (lista.Count == 0)
            {
lista = base.Select<CategoriaAnimal>(@"SELECT IDCATEGORIAANIMAL, 
                                                    CODIGO,
                                                    DESCRICAO,
                                                    IDTIPOANIMAL
                                               FROM CATEGORIAANIMAL
                                              WHERE IDTIPOANIMAL = ?", new object[] { IDTipoAnimal });
            }

            return lista;
        }

        public CategoriaAnimal GetPorID(Int64 IDCategoriaAnimal)
        {
            // Uses the same columns and join as Select, narrowed to one ID. FirstOrDefault yields
            // null when no category has that ID, and the first row if the join produced several.
            return Select<CategoriaAnimal>(@"SELECT CAT.IDCATEGORIAANIMAL, 
                                                    CAT.CODIGO,
                                                    CAT.DESCRICAO,
                                                    CAT.IDTIPOANIMAL,
                                                    COALESCE(CONF.CONTROLELEITEIRO, 0) AS CONTROLELEITEIRO
                                               FROM CATEGORIAANIMAL CAT
                                               LEFT JOIN CONFREBANHOLEITEIRO CONF ON CONF.IDCATEGORIAANIMAL = CAT.IDCATEGORIAANIMAL
                                              WHERE CAT.IDCATEGORIAANIMAL = ?", IDCategoriaAnimal).FirstOrDefault();
        }
    }


}
