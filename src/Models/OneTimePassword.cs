/*
 * Plain data holder pairing a one-time code with its optional generation time.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;


namespace CYVITIX.Service.Datastore.Postgres.Models
{
    public class OneTimePassword
    {
        public string? Code { get; set; }

        public DateTime? GenarationTime { get; set; }
    }
}
