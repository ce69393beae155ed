/*
 * Wraps a PhotonPlayer so its car, colour, nickname, car number and tuning state can be read from
 * its custom properties and written back. Getters always read the player's current properties.
 * Setters only stage values in private fields, which Save sends together. With seeds those fields
 * from the current properties, so Save resends any value that was not changed. The tuning state is
 * split into 255-character parts under numbered keys and joined again on read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonPlayerHolder
{
    public PhotonPlayer Player { get; internal set; }

    public static PhotonPlayerHolder With(PhotonPlayer player)
    {
        PhotonPlayerHolder holder = new PhotonPlayerHolder();
        holder.Player = player;
        // Seeding through the getters means Save never sends the field defaults for values the
        // player already has.
        holder.carId = holder.Car;
        holder.carColorIndex = holder.CarColor;
        holder.nickname = holder.Nickname;
        holder.carNumber = holder.CarNumber;
        holder.tuningState = holder.TuningState;

        return holder;
    }

    int car = 0;
    string carId = string.Empty;

    int carColorIndex = 0;

    string nickname = "Blaster!";

    string carNumber = "PLAYER";

    string tuningState = string.Empty;

    public string Car
    {
        get
        {
            return Player.customProperties.ContainsKey(PhotonMatchmaker.PLAYER_CAR_PROPERTY) ? 
                   (string)Player.customProperties[PhotonMatchmaker.PLAYER_CAR_PROPERTY] : string.Empty;
        }

        // Staged only. The getter keeps returning the old value until Save has been sent and
        // Photon applies the change.
        set
        {
            this.carId = value;
        }
    }

    public int CarColor
    {
        get
        {
            // Gives -1 when the player has no colour property.
            return Player.customProperties.ContainsKey(PhotonMatchmaker.PLAYER_CAR_COLOR_PROPERTY) ?
                   (int)Player.customProperties[PhotonMatchmaker.PLAYER_CAR_COLOR_PROPERTY] : -1;
        }

        set
        {
            this.carColorIndex = value;
        }
    }

    public string Nickname
    {
        get
        {
            return Player.customProperties.ContainsKey(PhotonMatchmaker.PLAYER_NICKNAME_PROPERTY) ? 
                   (string)Player.customProperties[PhotonMatchmaker.PLAYER_NICKNAME_PROPERTY] : "Blaster!";
        }

        set
        {
            this.nickname = value;
        }
    }

    public string CarNumber
    {
        get
        {
            return Player.customProperties.ContainsKey(PhotonMatchmaker.PLAYER_CARNUMBER_PROPERTY) ?
                   (string)Player.customProperties[PhotonMatchmaker.PLAYER_CARNUMBER_PROPERTY] : "PLAYER";
        }
        set
        {
            this.carNumber = value;
        }
    }

    /// <summary>
    /// Reads the joined parts from the player. A value set here is sent only by Save.
    /// </summary>
    public string TuningState 
    {
        get
        {
            return GetTuningState();
        }
        set
        {
            this.tuningState = value;
        }
    }

    /// <summary>
    /// Sends the car id, the car colour, the nickname, the car number and the tuning-state parts as
    /// custom properties.
    /// </summary>
    public PhotonPlayerHolder Save()
    {
        Player.SetCustomProperties(GenerateProperties());
        return this;
    }

    private Hashtable GenerateProperties()
    {
        Hashtable props = new Hashtable();
        props.Add(PhotonMatchmaker.PLAYER_CAR_PROPERTY, carId);
        props.Add(PhotonMatchmaker.PLAYER_CAR_COLOR_PROPERTY, carColorIndex);
        props.Add(PhotonMatchmaker.PLAYER_NICKNAME_PROPERTY, nickname);
        props.Add(PhotonMatchmaker.PLAYER_CARNUMBER_PROPERTY, carNumber);
        var tunProps = SaveTuningState();
        foreach(var key in tunProps.Keys)
        {
            props.Add(key, tunProps[key]);
        }
        return props;
    }

    private Dictionary<string, string> SaveTuningState()
    {
        Dictionary<string, string> properties = new Dictionary<string, string>();
        int partSize = 255;
        // Rounds up. A 600-character state gives 600/255 = 2 plus 1 for the 90-character
        // remainder, so 3 parts. 510 characters give exactly 2. An empty state gives 0 parts, so
        // only part0 is nulled.
        int partsCount = tuningState.Length / partSize + ((tuningState.Length % partSize) > 0 ? 1 : 0);
        string part = string.Empty;

        for (int i = 0; i < partsCount; i++)
        {
            // The last part takes whatever is left, for example characters 510–599 of a
            // 600-character state.
            part = tuningState.Substring(partSize * i, Mathf.Min(partSize, tuningState.Substring(partSize * i).Length));
            properties.Add(PhotonMatchmaker.PLAYER_TUNING_STATE_PROPERTY + "_part" + i, part);
        }
        // A null value removes the part after the last, left from a longer earlier state.
        properties.Add(PhotonMatchmaker.PLAYER_TUNING_STATE_PROPERTY + "_part" + partsCount, null);

        return properties;
    }

    private string GetTuningState()
    {
        string state = string.Empty;
        // Joins part0, part1, and so on until the first missing key. Because the part after the
        // last is removed, older parts beyond it are not read.
        for (int i = 0; Player.customProperties.ContainsKey(PhotonMatchmaker.PLAYER_TUNING_STATE_PROPERTY + "_part" + i); i++)
        {
            state += (string)Player.customProperties[PhotonMatchmaker.PLAYER_TUNING_STATE_PROPERTY + "_part" + i];
        }
        return state;
    }

}
