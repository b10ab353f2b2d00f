/*
 * Singleton tutorial manager whose initialize method has an empty body.
 */
using UnityEngine;
using GameServer.Models.UserClasses;
using GameServer.Models.Configuration;
using GameServer.Models.userdata;
using GameServer;

public class CTutorialManager : CSingletonMonobehaviour<CTutorialManager>
{
    //-------------------------------------------------------------
    public void initialize()
    {
    }
}
