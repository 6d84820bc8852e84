/*
 * Thin helpers over the legacy MongoDB server API. Each one builds a new MongoClient from the
 * connection string, and no client is kept. ShutdownServer ignores every exception, and
 * IsServerAlive turns any failure, including a malformed connection string, into false.
 */
using MongoDB.Driver;
using System;

namespace s4syno
{
    public static class MongoConnection
    {
        public static MongoDatabase GetDatabase2(string connectionString, string databaseName)
        {
            var client = new MongoClient(connectionString);
            var server = client.GetServer();
            var database = server.GetDatabase(databaseName);
            return database;
        }

        public static void ShutdownServer(string connectionString)
        {
            var client = new MongoClient(connectionString);
            var server = client.GetServer();

            try
            {
                // Any error from the shutdown request is swallowed, so the caller gets no sign of
                // success or failure.
                server.Shutdown();
            }
            catch (Exception)
            {
            }
        }

        public static bool IsServerAlive(string connectionString)
        {
            try
            {
                var client = new MongoClient(connectionString);
                var server = client.GetServer();
                server.Ping();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
