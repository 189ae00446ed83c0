/*
 * Records hour-meter readings for machines in MAQUINAHORIMETRO. It lists the readings of one
 * machine (newest first) or of all machines, fetches one by ID, saves one, and deletes by ID.
 * Salvar treats an ID of 0 as a new reading, while LocalTipoRestricaoRepository uses -1 for the
 * same purpose. Callers use the lazily created Instance property.
 */
using System.Collections.Generic;
using System.Linq;

using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquinahorimetro;

using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.maquinahorimetro;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquinahorimetro
{
    public class MaquinaHorimetroRepository : Repository, CRM_Mobile.Domain.com.pelnedex.cm.contracts.maquinahorimetro.IMaquinaHorimetroRepository
    {
        private static MaquinaHorimetroRepository _Instance;
        public static MaquinaHorimetroRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new MaquinaHorimetroRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Ordering by DATAHORACADASTRO descending puts the latest reading first.
        /// </summary>
        public List<MaquinaHorimetro> GetHorimetrosMaquina(long IDMaquina)
        {
            string sql = @"SELECT IDMAQUINAHORIMETRO,
	                              IDMAQUINA,
	                              HORIMETRO,
	                              DESCRICAO,
	                              DATAHORACADASTRO,
	                              IDUSUARIO
                             FROM MAQUINAHORIMETRO
                            WHERE IDMAQUINA = ?
                            ORDER BY DATAHORACADASTRO DESC";

            return Select<MaquinaHorimetro>(sql, IDMaquina);
        }

		/// <summary>
		/// When idMaquinaHorimetro is 0, a new ID is fetched and written back into the entity, and
		/// an INSERT runs. Any other value updates the row with that ID. The method returns true
		/// when at least one row is affected.
		/// </summary>
		public bool Salvar(MaquinaHorimetro entity)
		{
			object[] _params = null;
			DCTipoOperacao tipoOperacao = DCTipoOperacao.Update;

			if (entity.idMaquinaHorimetro == 0)
			{
				entity.idMaquinaHorimetro = DralaTra.getInstance().getNextID("MAQUINAHORIMETRO");
				tipoOperacao = DCTipoOperacao.Insert;
			}

			switch (tipoOperacao)
			{
				case DCTipoOperacao.Insert:
					// The six values follow the INSERT column list, with the new ID first.
					_params = new object[]{entity.idMaquinaHorimetro, entity.idMaquina, entity.horimetro, entity.descricao,
											entity.dataHoraCadastro, entity.idUsuario};
					return Insert(@"INSERT INTO MAQUINAHORIMETRO (IDMAQUINAHORIMETRO,
                                                                  IDMAQUINA, 
                                                                  HORIMETRO,
                                                                  DESCRICAO,
                                                                  DATAHORACADASTRO,
                                                                  IDUSUARIO)
                                    VALUES (?, ?, ?, ?, ?, ?)", _params, true, true) > 0;
				case DCTipoOperacao.Update:
                    // The ID is moved to the end to match WHERE IDMAQUINAHORIMETRO = ?. The other
                    // five values keep the SET clause order.
                    _params = new object[]{entity.idMaquina, entity.horimetro, entity.descricao, entity.dataHoraCadastro, 
											entity.idUsuario, entity.idMaquinaHorimetro};
					return Execute(@"UPDATE MAQUINAHORIMETRO SET IDMAQUINA = ?,
                                                                 HORIMETRO = ?, 
                                                                 DESCRICAO = ?, 
                                                                 DATAHORACADASTRO = ?, 
                                                                 IDUSUARIO = ?
                                     WHERE IDMAQUINAHORIMETRO = ?", _params) > 0;

				// Only Insert and Update are ever assigned above, so this branch is not reached by
				// the code shown.
				default:
					return false;
			}
		}

		/// <summary>
		/// Deletes the reading by primary key and returns true whatever Delete does.
		/// </summary>
		public bool Excluir(long ID)
		{
			Delete("MAQUINAHORIMETRO", "IDMAQUINAHORIMETRO", ID);
		    return true;
		}

        /// <summary>
        /// Returns readings for all machines, with no ORDER BY.
        /// </summary>
        public List<MaquinaHorimetro> Select()
        {
            string sql = @"SELECT IDMAQUINAHORIMETRO,
	                              IDMAQUINA,
	                              HORIMETRO,
	                              DESCRICAO,
	                              DATAHORACADASTRO,
	                              IDUSUARIO
                             FROM MAQUINAHORIMETRO";

            return Select<MaquinaHorimetro>(sql);
        }

        /// <summary>
        /// Returns null when Select yields no list or no reading with this ID.
        /// </summary>
        public MaquinaHorimetro GetPorID(long ID)
        {
            string sql = @"SELECT IDMAQUINAHORIMETRO,
	                              IDMAQUINA,
	                              HORIMETRO,
	                              DESCRICAO,
	                              DATAHORACADASTRO,
	                              IDUSUARIO
                             FROM MAQUINAHORIMETRO
                            WHERE IDMAQUINAHORIMETRO = ?";

            List<MaquinaHorimetro> lista = Select<MaquinaHorimetro>(sql, ID);
            return lista == null ? null : lista.FirstOrDefault();
        }
	}
}
