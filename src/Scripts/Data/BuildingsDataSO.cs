/*
 * Saved building state: a level and a timer per building type, plus a BuildingInProgress flag.
 * Changes to the flag are announced through a lazily created signal. WriteDefaults sets the
 * stadium to level 1 and every other building to 0, and clears the flag.
 */
using Assets.Scripts.Core.Saving;
using UnityEngine;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Data
{
	public class BuildingsDataSO : ASaveObject
	{
		[SerializeField]
		private bool _buildingInProgress;
		public bool BuildingInProgress
		{
			get { return _buildingInProgress; }
			set
			{
				SetBuildingInProgress(value);
			}
		}

		public int StadiumLevel;
		public int HospitalLevel;
		public int MarketplaceLevel;
		public int AcademyLevel;
		public int FactoryLevel;
		public int HotelLevel;
		public int BrickyardLevel;
		public int CinemaLevel;

		public double StadiumTimer;
		public double HospitalTimer;
		public double MarketplaceTimer;
		public double AcademyTimer;
		public double FactoryTimer;
		public double HotelTimer;
		public double BrickyardTimer;
		public double CinemaTimer;

		private Signal _onUpgradeBoughtSignal;
		/// <summary>
		/// Created on first access, so the signal exists only once something has read this
		/// property.
		/// </summary>
		public Signal OnUpgradeBoughtSignal
		{
			get
			{
				if (_onUpgradeBoughtSignal == null)
				{
					_onUpgradeBoughtSignal = new Signal();
				}
				return _onUpgradeBoughtSignal;
			}
		}


		public override void WriteDefaults()
		{
			StadiumLevel = 1;
			HospitalLevel = 0;
			MarketplaceLevel = 0;
			AcademyLevel = 0;
			FactoryLevel = 0;
			HotelLevel = 0;
			BrickyardLevel = 0;
			CinemaLevel = 0;

			// Goes through the setter method, so a reset from true to false dispatches to any
			// subscriber.
			SetBuildingInProgress(false);
		}


		/// <summary>
		/// Dispatches only when the value actually changes and the signal has already been created.
		/// Setting true twice dispatches once, and changing the flag before the signal exists
		/// dispatches nothing.
		/// </summary>
		private void SetBuildingInProgress(bool value)
		{
			if (_buildingInProgress != value)
			{
				_buildingInProgress = value;
				if (_onUpgradeBoughtSignal != null)
				{
					_onUpgradeBoughtSignal.Dispatch();
				}
			}
		}
	}
}
