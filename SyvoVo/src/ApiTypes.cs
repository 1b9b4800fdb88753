/*
 * Declares positional record structs for users, providers, settings, sponsors, call entries and
 * image references, each compared by value across all its fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace SyvoVo
{
    /// <summary>
    /// Combines the same person fields as User and Provider with flags, priority, status, ring
    /// length and an optional sponsor; as a struct it is copied on assignment.
    /// </summary>
    public record struct UserProvider(
        long Id,
        String firstName,
        String lastName,
        String? imageUrl,
        String phone,
        String email,
        bool approved,
        bool isPrimary,
        bool isTGM,
        int priority,
        bool isGrouped,
        bool isEmergencyContact,
        ProviderStatus status,
        RingLength ringLength,
        Sponsor? sponsor)
    {
    }

    public record struct User(
        long Id,
        String firstName,
        String lastName,
        String? imageUrl,
        String phone,
        String email);

    public record struct Provider(
        long Id,
        String firstName,
        String lastName,
        String? imageUrl,
        String phone,
        String email);

    public record struct Setting(
        String name,
        String value);

    public record struct Sponsor(
        long Id,
        String name,
        String imageUrl,
        String phone,
        String address,
        String webUrl,
        String subscriptionId);

    /// <summary>
    /// An entry can exist without an answering provider or a start time, since answeredBy and
    /// startTime are nullable value types.
    /// </summary>
    public record struct CallEntry(
        long Id,
        DateTime callTime,
        User caller,
        Provider? answeredBy,
        bool cancelledByCaller,
        DateTime? startTime)
    {
    }

    /// <summary>
    /// Refers to its user only through userId, a plain long, rather than holding a nested User.
    /// </summary>
    public record struct ImageReference(
        long Id,
        DateTime captureTime,
        long userId,
        string url,
        string hash)
    {
    }
}
