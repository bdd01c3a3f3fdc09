/*
 * Keeps an integer energy count that starts from the energy field at Start, with bool results that
 * report when it runs out or reaches energyMax.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class EnergySystem : UnityEngine.MonoBehaviour
{
    public int energy = 1;
    public int energyMax = 1;
    public bool restrictEnergyMax;
    private EntityMain entityMain;
    private int energyCurrent;

    public virtual void Start()
    {
        SetEnergy(energy);
    }

    public virtual void SetEnergy(object newEnergy)
    {
        energyCurrent = RuntimeServices.UnboxInt32(newEnergy);
    }

    /// <summary>
    /// Returns true once energy is 0 or below; there is no floor, so energy can go negative.
    /// </summary>
    public virtual bool SustractEnergy(int points)
    {
        SetEnergy(energyCurrent - points);
        bool ret = EnergyOff() ? true : false;
        return ret;
    }

    /// <summary>
    /// Returns true at or above energyMax and clamps only when restrictEnergyMax is set: with max
    /// 5, energy 4 and 3 added, energy becomes 7, or 5 when restricted.
    /// </summary>
    public virtual bool AddEnergy(int points)
    {
        SetEnergy(energyCurrent + points);
        bool ret = false;
        if (EnergyAtMax())
        {
            if (restrictEnergyMax && energyCurrent > energyMax)
                SetEnergy(energyMax);
            ret = true;
        }
        return ret;
    }

    public virtual bool EnergyOn()
    {
        return energyCurrent > 0 ? true : false;
    }

    public virtual bool EnergyOff()
    {
        return !EnergyOn();
    }

    public virtual bool EnergyAtMax()
    {
        return energyCurrent >= energyMax ? true : false;
    }
}
