/*
 * Saves, describes, deletes and rebuilds sketch points of an obra's named areas, with coordinates
 * held as text. Saving forces a dot decimal separator so that ProcessaPontosCroqui can parse the
 * points with the invariant culture into LatLngMaps lists, one list per polygon. Description
 * updates and area deletes also stamp the change date of RegraObra.obra.
 */
using System;
using com.pelnedex.crm.arquitetura.repository.obra;
using com.pelnedex.crm.arquitetura.regras.obra;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.obracroqui;
using System.Collections.Generic;
using com.pelnedex.crm.utils;
using System.Globalization;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.regras.obra
{
	public class RegraObraCroqui
	{
		public static bool SalvarObraCroqui(ObraCroquiPonto obraCroquiPonto)
		{
			// A value like "-23,55" becomes "-23.55". Otherwise the invariant parse below, which
			// allows thousands separators, would read it as -2355.
			if(!obraCroquiPonto.latitude.IsNullOrEmpty())
				obraCroquiPonto.latitude = obraCroquiPonto.latitude.Replace (",", ".");

			if(!obraCroquiPonto.longitude.IsNullOrEmpty())
				obraCroquiPonto.longitude = obraCroquiPonto.longitude.Replace (",", ".");

			if (!ObraCroquiPontoRepository.Instance.Salvar (obraCroquiPonto))
			{
				DCUtils.MostraMensagem ("TRDZ_MSG_CRM_Mensagem_SalvoComErro", DCMessagePosition.CENTER);

				return false;
			}

			return true;
		}

		public static async Task<bool> SalvarObraCroquiDescricao(long idObra, string nomeArea, string descricao)
		{
			// The change date of the obra is stamped only after the description is stored.
			if (!await ObraCroquiPontoRepository.Instance.SalvarDescricao(idObra, nomeArea, descricao))
			{
				DCUtils.MostraMensagem ("TRDZ_MSG_CRM_Mensagem_SalvoComErro", DCMessagePosition.CENTER);

				return false;
			}

			ObraRepository.Instance.UpdateDataAlteracao (RegraObra.obra.idObra);

			return true;
		}

		public static async Task<bool> ExcluirObraCroqui(long idObra, string nomeArea)
		{
			// An unsaved obra has no stored points, so this returns true without touching the
			// repository.
			if (idObra == -1)
				return true;

			List<domain.obracroqui.ObraCroquiPonto> croquis = await ObraCroquiPontoRepository.Instance.GetObraCroquiPontosPorNomeArea (idObra, nomeArea);

			// Each point of the area is removed one at a time by its own id, and the obra's change
			// date is stamped afterwards.
			foreach (domain.obracroqui.ObraCroquiPonto croqui in croquis)
				ObraCroquiPontoRepository.Instance.Excluir(croqui.idObraCroquiPonto);

			ObraRepository.Instance.UpdateDataAlteracao (RegraObra.obra.idObra);

			return true;
		}

		public static List<List<LatLngMaps>> ProcessaPontosCroqui(List<ObraCroquiPonto> list)
		{
			// Null or empty input yields null rather than an empty list.
			if (list == null || list.Count == 0)
				return null;

			List<LatLngMaps> mapPolygon = new List<LatLngMaps>();
			List<List<LatLngMaps>> polygonPointsAuxiliar = new List<List<LatLngMaps>>();

			// More than one start point means the list holds several polygons in order, and each
			// start point opens a new one. Flags T,F,F,T,F give [[p0,p1,p2],[p3,p4]], while F,T,F
			// give [[p0],[p1,p2]].
			if (list.Where (s => s.pontoInicio == true).Count () > 1) {
				for (int i = 0; i < list.Count; i++) {
					// The count check keeps a start point at index 0 from pushing an empty
					// polygon.
					if (list [i].pontoInicio == true && mapPolygon.Count > 0) {
						polygonPointsAuxiliar.Add (mapPolygon);

						mapPolygon = new List<LatLngMaps> ();
					}

					// Text that is null or not numeric makes double.Parse throw, and the exception
					// is not caught here.
					mapPolygon.Add (new LatLngMaps (double.Parse (list [i].latitude, NumberStyles.Any, CultureInfo.InvariantCulture ), 
						double.Parse (list [i].longitude, NumberStyles.Any, CultureInfo.InvariantCulture), list [i].pontoInicio, list [i].nomeArea, null));
				}

				// Flushes the last polygon, which has no later start point to close it.
				if (mapPolygon.Count > 0) {
					polygonPointsAuxiliar.Add (mapPolygon);
				} 
			}
			else
			{	
				// With zero or one start point, every point goes into a single polygon in list
				// order.
				for (int i = 0; i < list.Count; i++)
					mapPolygon.Add (new LatLngMaps (double.Parse (list [i].latitude, NumberStyles.Any, CultureInfo.InvariantCulture), 
						double.Parse (list [i].longitude, NumberStyles.Any, CultureInfo.InvariantCulture), list [i].pontoInicio, list [i].nomeArea, null));

				polygonPointsAuxiliar.Add (mapPolygon);
			}

			return polygonPointsAuxiliar;
		}
	}
}
